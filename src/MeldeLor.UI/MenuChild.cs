using UnityEngine;
using UnityEngine.EventSystems;

namespace MeldeLor.UI
{
    /// <summary>
    /// 菜单项：ItemN / Button (SelectedImage, ArrowImage) / ChildMenu
    /// </summary>
    public class MenuChild : MonoBehaviour, IPointerClickHandler
    {
        public ChildMenuType ChildType = ChildMenuType.Two;

        private Transform ChildMenu
        {
            get { return transform.Find("ChildMenu"); }
        }

        private bool IsOpen
        {
            get { return ChildMenu.gameObject.activeSelf; }
        }

        /// <summary>
        /// Menu 与 MenuChild 共用的菜单项模板；箭头先隐藏（子菜单为空）
        /// </summary>
        internal static GameObject CreateItem(Transform parent)
        {
            var go = new GameObject("Item" + (parent.childCount + 1));
            go.transform.SetParent(parent);
            var button = CreateChild("Button", go.transform);
            CreateChild("SelectedImage", button.transform).SetActive(false);
            CreateChild("ArrowImage", button.transform).SetActive(false);
            CreateChild("ChildMenu", go.transform).SetActive(false);
            go.AddComponent<MenuChild>();
            return go;
        }

        private static GameObject CreateChild(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            return go;
        }

        public GameObject AddChildMenuForControl()
        {
            var go = CreateItem(ChildMenu);
            SetOpen(true);
            return go;
        }

        public void RemoveChildMenu()
        {
            var childMenu = ChildMenu;
            if (childMenu.childCount > 0)
                Destroy(childMenu.GetChild(childMenu.childCount - 1).gameObject);
        }

        /// <summary>
        /// 关闭时打开本级及所有下级子菜单，打开时全部关闭
        /// </summary>
        public void ShowOrHideChildForControl()
        {
            var open = !IsOpen;
            foreach (var menuChild in GetComponentsInChildren<MenuChild>())
                menuChild.SetOpen(open);
        }

        public void OnClickButton()
        {
            if (ChildType == ChildMenuType.None || ChildMenu.childCount == 0)
                return;
            if (IsOpen)
                HideChildrenMenu();
            else
                SetOpen(true);
        }

        public void HideChildrenMenu()
        {
            foreach (var menuChild in GetComponentsInChildren<MenuChild>())
                menuChild.SetOpen(false);
        }

        /// <summary>
        /// One 向下展开，箭头朝下；其余向右
        /// </summary>
        public void CheckArrowDirection()
        {
            transform.Find("Button/ArrowImage").localEulerAngles = new Vector3(0, 0, ChildType == ChildMenuType.One ? -90 : 0);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClickButton();
        }

        private void SetOpen(bool open)
        {
            ChildMenu.gameObject.SetActive(open);
            transform.Find("Button/SelectedImage").gameObject.SetActive(open);
        }
    }
}
