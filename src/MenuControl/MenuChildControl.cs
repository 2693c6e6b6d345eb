/*
 * Wraps a submenu entry's MenuChild component as an editable, serializable control that keeps its
 * own nested list of MenuChildControl children, and registers a skin suite for the entry's button,
 * selection image and arrow image. OnAwake caches the MenuChild on the same object and the nearest
 * parent MenuControl, and the later calls delegate to these. To add a child, MenuChild creates the
 * object, MenuControlMountFactory mounts a MenuChildControl and its sub-controls on it, and the
 * new control is appended to MenuChildList. Deserialization repeats that add once per saved entry.
 */
using Common._3dpControl;
using UICommon;
using UICommon.Serialize;
using Newtonsoft.Json.Linq;
using MeldeLor.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UICommon._3dpControl;
using UnityEngine;
using Autofac;
using ButtonControl;
using ImageControl;

namespace MenuControl
{
    [Register(typeof(IControl), "MenuChildControl")]
    [DefaultValueClass]
    public class MenuChildControl : Control, IListNestedControlDeserialize
    {
        /// <summary>
        /// Set in OnAwake from the same GameObject. ChildMenuType and AddChildMenu use it directly,
        /// while the click, hide, toggle and remove methods skip it or return when it is null.
        /// </summary>
        private MenuChild _menuChild;
        /// <summary>
        /// Nearest MenuControl up the hierarchy. After a show/hide toggle it is asked to recompute
        /// which nested controls are internal.
        /// </summary>
        private MenuControl _menuControl;
        /// <summary>
        /// Children in creation order. RemoveChildMenu drops the last entry, so the list behaves
        /// like a stack.
        /// </summary>
        public List<MenuChildControl> MenuChildList = new List<MenuChildControl>();
        public ButtonControl.ButtonControl Button;
        public ImageControl.ImageControl SelectedImage;
        public ImageControl.ImageControl ArrowImage;

        protected override void OnAwake()
        {
            base.OnAwake();
            _menuChild = this.transform.GetComponent<MenuChild>();
            _menuControl = GetComponentInParent<MenuControl>();
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// The value lives on the MenuChild component, not in this control. While it is None,
        /// AddChildMenu does nothing.
        /// </summary>
        [UIDefaultValue(2)]
        public ChildMenuType ChildMenuType
        {
            get { return _menuChild.ChildType; }
            set
            {
                _menuChild.ChildType = value;
            }
        }

        /// <summary>
        /// 运行模式下隐藏或显示
        /// </summary>
        public void ShowOrHideChildForControl()
        {
            _menuChild?.ShowOrHideChildForControl();
            // Submenu visibility has just changed, so the whole menu re-marks nested controls as
            // internal or not.
            _menuControl.SetInternalControl();
        }

        public void OnChildMenuButtonClick()
        {
            if (_menuChild == null) return;
            _menuChild.OnClickButton();
        }
        /// <summary>
        /// 运行模式下隐藏子菜单 
        /// </summary>
        public void HideChild()
        {

            if (_menuChild == null) return;
            _menuChild.HideChildrenMenu();
        }


        /// <summary>
        /// 编辑模式下增加子菜单
        /// </summary>
        public void AddChildMenu()
        {
            // With type None no child object is created and MenuChildList stays unchanged.
            if (ChildMenuType == ChildMenuType.None) return;
            var go = _menuChild.AddChildMenuForControl();

            // Mounting adds the MenuChildControl component that the next line reads, so
            // GetComponent must come after this call.
            new MenuControlMountFactory().MountMenuChild(go);
            MenuChildList.Add(go.GetComponent<MenuChildControl>());
        }

        /// <summary>
        /// 编辑模式下删除子菜单
        /// </summary>
        public void RemoveChildMenu()
        {
            _menuChild?.RemoveChildMenu();
            if (MenuChildList.Count == 0)
                return;

            // Drops the last entry. With an empty list, the MenuChild removal above still runs and
            // the method returns before reaching this line.
            MenuChildList.Remove(MenuChildList[MenuChildList.Count - 1]);
        }

        /// <summary>
        /// For a List&lt;MenuChildControl&gt; member it calls AddChildMenu listCapacity times (3
        /// saved entries give three calls) and returns MenuChildList for the serializer to fill. If
        /// ChildMenuType is None, no children are added. jArray and existingList are not read here,
        /// and other member types get the current list back unchanged.
        /// </summary>
        public IList OnListNestedControlDeserialize(Type memberType, string memberName, object existingList, int listCapacity, JArray jArray)
        {
            if (memberType == typeof(List<MenuChildControl>))
            {
                for (int i = 0; i < listCapacity; i++)
                {
                    AddChildMenu();
                }
            }
            return MenuChildList;
        }
    }


    /// <summary>
    /// Skin for one submenu entry. It forwards parts of MenuSkinDefine to skin suites on the
    /// Button, Button/SelectedImage and Button/ArrowImage children, all under the same
    /// DefaultIdentifier.
    /// </summary>
    [Register(typeof(SkinSuiteBase), typeof(MenuChildControl))]
    public class MenuChildSkinSuite : SkinSuiteBase
    {
        public override string DefaultIdentifier { get; set; } = "130a190d-5c30-4048-b518-8b08e4a69cdb";
        public MenuSkinDefine MenuSkinDefine { get; set; } = new MenuSkinDefine();

        protected override void OnApply(GameObject target)
        {
            // Transform.Find returns null for a missing path, and reading .gameObject on that null
            // throws, so the target must carry this exact hierarchy.
            var go = target.transform.Find("Button").gameObject;
            RegisterAsSkin(go, new ButtonSkinSuite()//这是内部控件的设置没有设置外部接口，可自己添加
            {
                DefaultIdentifier = DefaultIdentifier,
                ButtonSkinDefine =
                {
                    Disable =MenuSkinDefine.Disable,
                    Highlight = MenuSkinDefine.Highlight,
                    Pressed = MenuSkinDefine.Pressed,
                    Normal = MenuSkinDefine.ButtonNormal
                }
            });

            var goSelect = target.transform.Find("Button/SelectedImage").gameObject;
            RegisterAsSkin(goSelect, new ImageSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                ImageSkinDefine =
                {
                    AssetName = MenuSkinDefine.SelectedImage
                }
            });

            // The arrow image takes MenuSkinDefine.Arrow as its asset.
            var goArrow = target.transform.Find("Button/ArrowImage").gameObject;
            RegisterAsSkin(goArrow, new ImageSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                ImageSkinDefine =
                {
                    AssetName = MenuSkinDefine.Arrow
                }
            });
        }
    }
}
