using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public enum ChildMenuType
    {
        None,
        One,
        Two
    }

    public enum LayoutType
    {
        Horizontal,
        Vertical
    }

    /// <summary>
    /// 导航菜单：按布局排列第一级子菜单
    /// </summary>
    public class Menu : MonoBehaviour
    {
        private LayoutType _layoutType;
        public List<MenuChild> MenuChildList = new List<MenuChild>();

        public LayoutType CurrentLayoutType
        {
            get { return _layoutType; }
            set
            {
                _layoutType = value;
                ApplyLayout();
            }
        }

        private void Awake()
        {
            ApplyLayout();
        }

        /// <summary>
        /// 从层级重建列表，应用布局，关闭所有子菜单
        /// </summary>
        public void Init()
        {
            MenuChildList.Clear();
            foreach (Transform child in transform)
            {
                var menuChild = child.GetComponent<MenuChild>();
                if (menuChild != null)
                    MenuChildList.Add(menuChild);
            }
            ApplyLayout();
            foreach (var menuChild in MenuChildList)
                menuChild.HideChildrenMenu();
        }

        public GameObject AddChildMenuForControl()
        {
            var go = MenuChild.CreateItem(transform);
            MenuChildList.Add(go.GetComponent<MenuChild>());
            return go;
        }

        public void RemoveChildMenu()
        {
            if (MenuChildList.Count == 0)
                return;
            var last = MenuChildList[MenuChildList.Count - 1];
            MenuChildList.RemoveAt(MenuChildList.Count - 1);
            Destroy(last.gameObject);
        }

        // 只保留一个与布局相符的布局组
        private void ApplyLayout()
        {
            var group = GetComponent<HorizontalOrVerticalLayoutGroup>();
            var horizontal = _layoutType == LayoutType.Horizontal;
            if (group != null && group is HorizontalLayoutGroup == horizontal)
                return;
            if (group != null)
                Destroy(group);
            if (horizontal)
                gameObject.AddComponent<HorizontalLayoutGroup>();
            else
                gameObject.AddComponent<VerticalLayoutGroup>();
        }
    }

    public class MenuCreator
    {
        public GameObject Create()
        {
            var go = new GameObject("Menu");
            go.AddComponent<Menu>();
            return go;
        }
    }

    /// <summary>
    /// 菜单皮肤的资源名
    /// </summary>
    public class MenuSkinDefine
    {
        public string Normal { get; set; } = "MenuBackground";
        public string ButtonNormal { get; set; } = "MenuButtonNormal";
        public string Highlight { get; set; } = "MenuButtonHighlight";
        public string Pressed { get; set; } = "MenuButtonPressed";
        public string Disable { get; set; } = "MenuButtonDisable";
        public string SelectedImage { get; set; } = "MenuSelected";
        public string Arrow { get; set; } = "MenuArrow";
    }
}
