/*
 * Drives a whole navigation menu built on the Menu component. It owns the top-level
 * MenuChildControl list, refreshes arrows and internal-control flags after edits, and in play mode
 * closes open submenus when the user clicks away. OnStart runs EditorCompleted, creates one child
 * if none exists, and subscribes to runtime mode changes; OnDestroy unsubscribes. Entering Action
 * mode sets the play flag and re-runs EditorCompleted. After that, Update raycasts each left click
 * against the parent Canvas and hides submenus unless a hit belongs to a MenuControl. Children
 * added from the editor get a default MenuChildSkinSuite, but children recreated during
 * deserialization do not.
 */
using Common;
using Common._3dpControl;
using Common.UGUI;
using UICommon;
using UICommon.Serialize;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MeldeLor.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Autofac;
using UnityImage;

namespace MenuControl
{
    [Register(typeof(IControl), "MenuControl")]
    [DefaultValueClass]
    public class MenuControl : Control, IListNestedControlDeserialize, IDynamicControlSetter
    {
        /// <summary>
        /// Menu component on the same object, set in OnAwake. LayoutType, adding and removing
        /// children, and EditorCompleted all read it.
        /// </summary>
        private Menu _currentMenu;
        public List<MenuChildControl> MenuChildList = new List<MenuChildControl>();
        /// <summary>
        /// True from a switch to RuntimeMode.Action until the next switch to ActionEdit. Update
        /// does nothing while it is false.
        /// </summary>
        private bool _playMode = false;

        public UnityImage.UnityImage BackGroundImage;

        /// <summary>
        /// Hits from the latest click raycast. Each call to IsPointerOverUIObject replaces it, and
        /// HasMenuChild reads it right after.
        /// </summary>
        [JsonIgnore]
        private List<RaycastResult> _raycastResults = new List<RaycastResult>();

        public LayoutType LayoutType
        {
            get { return _currentMenu.CurrentLayoutType; }
            set { _currentMenu.CurrentLayoutType = value; }
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            _currentMenu = this.transform.GetComponent<Menu>();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // The existing hierarchy is initialised first; a default child is created only
            // afterwards, and only if none exists.
            EditorCompleted();
            CheckChild();
            // Paired with the unsubscribe in OnDestroy.
            DependencyInjection.Container.Resolve<IRuntime>().RuntimeContextChangedEvent += OnRuntimeModeChange;
        }

        private void CheckChild()
        {
            // GetComponentInChildren also checks this object and by default sees only active
            // objects, so a menu whose MenuChild objects are all inactive also gets a new child.
            if (this.GetComponentInChildren<MenuChild>() == null)
                InitMenu(1);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            DependencyInjection.Container.Resolve<IRuntime>().RuntimeContextChangedEvent -= OnRuntimeModeChange;
        }

        private void OnRuntimeModeChange(RuntimeMode mode)
        {
            // Any other mode leaves _playMode unchanged.
            switch (mode)
            {
                case RuntimeMode.ActionEdit:
                    _playMode = false;
                    break;
                case RuntimeMode.Action:
                    _playMode = true;
                    // Entering play mode re-initialises the menu so arrows and internal flags
                    // match the edited hierarchy.
                    EditorCompleted();
                    break;
            }
        }

        /// <summary>
        /// 编辑时  无样式
        /// </summary>
        /// <returns></returns>
        private GameObject AddChildMenuWithoutSkin()
        {
            // Creates a child through Menu, mounts its controls and records it. The object is
            // returned so AddChildMenu can skin it; deserialization uses this method alone, so
            // loaded children get no default skin here.
            var go = _currentMenu.AddChildMenuForControl();
            new MenuControlMountFactory().MountMenuChild(go);
            MenuChildList.Add(go.GetComponent<MenuChildControl>());
            return go;
        }

        /// <summary>
        /// 编辑状态下增加子菜单
        /// </summary>
        public void AddChildMenu()
        {
            var go = AddChildMenuWithoutSkin();
            // Applies a fresh default MenuChildSkinSuite to the child created just above.
            new MenuChildSkinSuite().UpdateData(go, true);
        }

        public void RemoveChildMenu()
        {
            _currentMenu.RemoveChildMenu();
            if (MenuChildList.Count == 0)
                return;
            // Drops only the last recorded child, matching the removal on Menu. An empty list
            // returns before reaching this line.
            MenuChildList.Remove(MenuChildList[MenuChildList.Count - 1]);
        }

        /// <summary>
        /// Adds count skinned children; InitMenu(1) from CheckChild adds one. A count of zero or
        /// below adds none.
        /// </summary>
        internal void InitMenu(int count)
        {
            for (int j = 0; j < count; j++)
            {
                AddChildMenu();
            }
        }

        public List<MenuChild> GetMenuChildList()
        {
            return _currentMenu.MenuChildList;
        }

        /// <summary>
        /// Runs from OnStart, on entering Action mode and from the inspector button. It calls
        /// Menu.Init, then sets arrow visibility down the tree, then recomputes internal flags.
        /// </summary>
        public void EditorCompleted()
        {
            _currentMenu.Init();
            InitChild(transform);
            SetInternalControl();
        }
        /// <summary>
        /// 不要生成任何contol数据
        /// 通过子菜单控制hide或者show
        /// </summary>
        private void CheckChildControl(Transform parent)
        {
            // For each direct child, finds every MenuChildControl below it. An entry whose parent
            // is named ChildMenu is marked internal when that ChildMenu is inactive, i.e. when its
            // submenu is collapsed. Each entry's subtree is searched again, so nested entries can
            // be visited more than once, and each visit sets the same flag.
            foreach (Transform childTr in parent)
            {
                var children = childTr.GetComponentsInChildren<MenuChildControl>();
                if (children != null)
                {
                    for (int i = 0; i < children.Length; i++)
                    {
                        // Only entries placed under an object named ChildMenu are changed here;
                        // others keep their current flag.
                        var inChildMenu = children[i].transform.parent.name == "ChildMenu";

                        if (inChildMenu)
                        {
                            SetInternal(children[i].gameObject, !children[i].transform.parent.gameObject.activeSelf);
                        }
                        CheckChildControl(children[i].transform);
                    }
                }
            }
        }
        internal void SetInternalControl()
        {
            CheckChildControl(transform);
        }

        private void InitChild(Transform tr)
        {
            // Walks ChildMenu containers recursively. A MenuChild whose ChildMenu has children
            // shows its arrow and is descended into; one with an empty ChildMenu hides its arrow.
            // Objects without MenuChild are skipped.
            if (tr.childCount > 0)
            {
                for (int i = 0; i < tr.childCount; i++)
                {
                    var child = tr.GetChild(i).GetComponent<MenuChild>();
                    if (child == null) continue;

                    child.CheckArrowDirection();
                    var childMenu = child.transform.Find("ChildMenu");
                    var button = child.transform.Find("Button");
                    var arrowImage = button.transform.Find("ArrowImage");
                    if (childMenu != null && arrowImage != null)
                    {
                        if (childMenu.childCount > 0)
                        {
                            arrowImage.gameObject.SetActive(true);
                            InitChild(childMenu);
                        }
                        else
                        {
                            arrowImage.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        #region 加载反序列化

        /// <summary>
        /// For a List&lt;MenuChildControl&gt; member it recreates listCapacity unskinned children
        /// (2 saved entries give two calls) and returns MenuChildList for the serializer to
        /// populate. Other member types get the current list back unchanged.
        /// </summary>
        public IList OnListNestedControlDeserialize(Type memberType, string memberName, object existingList, int listCapacity, JArray jArray)
        {
            if (memberType == typeof(List<MenuChildControl>))
            {
                for (int i = 0; i < listCapacity; i++)
                {
                    AddChildMenuWithoutSkin();
                }
            }
            return MenuChildList;
        }

        #endregion

        #region  运行状态

        private void Update()
        {
            if (_playMode) // 运行状态
            {
                //鼠标点击其他位置，隐藏子菜单功能
                if (Input.GetMouseButtonDown(0))
                {
                    // Only UI under the parent Canvas's GraphicRaycaster counts, so a click that
                    // hits nothing there hides every submenu.
                    var hasClickedUI = IsPointerOverUIObject(this.gameObject.GetComponentInParent<Canvas>(), Input.mousePosition); //点击的是菜单UI
                    if (hasClickedUI)
                    {
                        HasMenuChild(_raycastResults);
                    }
                    else
                    {
                        HideMenuChild();
                    }
                }
            }
        }

        private void CloseMenuChild()
        {
            if (MenuChildList != null && MenuChildList.Count > 0)
            {
                for (int i = 0; i < MenuChildList.Count; i++)
                {
                    MenuChildList[i]?.OnChildMenuButtonClick();
                }
            }
        }

        /// <summary>
        /// Asks each top-level entry to hide its submenus and skips null entries.
        /// </summary>
        private void HideMenuChild()
        {
            if (MenuChildList != null && MenuChildList.Count > 0)
            {
                for (int i = 0; i < MenuChildList.Count; i++)
                {
                    MenuChildList[i]?.HideChild();
                }
            }
        }

        /// <summary>
        /// For example, if a click hits both a panel behind the menu and a menu button, the button
        /// hit lies under a MenuControl, so nothing is hidden.
        /// </summary>
        private void HasMenuChild(IList<RaycastResult> list)
        {
            // Submenus close only when no hit lies in a MenuControl; UI behind the menu is hit too.
            for (int i = 0; i < list.Count; i++)
            {
                var menuControl = list[i].gameObject.GetComponentInParent<MenuControl>();
                if (menuControl != null)
                {
                    return;
                }
            }
            HideMenuChild();
        }

        /// <summary>
        /// Raycasts one screen point against the canvas's GraphicRaycaster, stores the hits in
        /// _raycastResults as a side effect, and returns true on any hit. The canvas object must
        /// carry a GraphicRaycaster.
        /// </summary>
        private bool IsPointerOverUIObject(Canvas canvas, Vector2 screenPosition)
        {
            var eventData = new PointerEventData(EventSystem.current) {position = screenPosition};
            var graphicRaycaster = canvas.gameObject.GetComponent<GraphicRaycaster>();
            var results = new List<RaycastResult>();
            graphicRaycaster.Raycast(eventData, results);
            _raycastResults = results;
            return results.Count > 0;
        }

        #endregion

        /// <summary>
        /// 子菜单是否隐藏，
        /// </summary>
        /// <param name="objControl"></param>
        /// <param name="isInternal"></param>
        public void SetInternal(GameObject objControl, bool isInternal)
        {
            if (objControl == null)
                throw new ArgumentNullException("objControl");

            var controls = objControl.GetComponentsInChildren<Common._3dpControl.Control>();
            if (controls == null)
                throw new NotSupportedException("设置对象必须是Control!");


            foreach (var control in controls)
            {
                // A control on an object named Button also passes the flag to the Control on its
                // ArrowImage child, so that child must exist with a Control on it.
                if (control.gameObject.name == "Button")
                {
                    var arrowControl = control.gameObject.transform.Find("ArrowImage").GetComponent<Common._3dpControl.Control>();
                    arrowControl.IsInternalControl = isInternal;
                }
                control.IsInternalControl = isInternal;
            }
        }
    }
}
