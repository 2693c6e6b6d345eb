/*
 * Inspector editors for the menu and its entries. Each one casts the inspected object to its
 * control type in OnStart and, when the cast succeeds, draws fixed-size buttons that call the
 * control's add, remove, toggle or re-initialise methods. MenuEditor also runs EditorCompleted
 * when it starts, so selecting a menu refreshes arrows and internal flags.
 */
using System;
using Autofac;
using Inspector;
using Inspector.Layout;
using Inspector.UI;
using MeldeLor.UI;
using UnityEngine;

namespace UIEditorStage.Inspector
{
    internal static class MenuEditorLayout
    {
        /// <summary>
        /// 按钮布局：宽60，高30
        /// </summary>
        public static LayoutOption[] ButtonOptions()
        {
            return new[]
            {
                new LayoutOption(LayoutOption.Type.Width, 60f),
                new LayoutOption(LayoutOption.Type.Height, 30f)
            };
        }
    }

    [CustomEditor(typeof(MenuControl.MenuChildControl))]
    [Register(typeof(IEditor), "MenuChildEditor")]
    public class MenuChildEditor : Editor
    {
        private MenuControl.MenuChildControl _menuChildControl;

        public override void OnStart()
        {
            base.OnStart();
            // Null when the target is another type; OnInspectorGUI then draws only the base
            // inspector.
            _menuChildControl = inspectorObject.TargetObject as MenuControl.MenuChildControl;
        }

        public override void OnInspectorGUI()
        {
            base.OnInspectorGUI();
            if (_menuChildControl == null) return;

            // The add button appears only for types One and Two, while the remove and toggle
            // buttons are shown for every type.
            if (_menuChildControl.ChildMenuType == ChildMenuType.Two || _menuChildControl.ChildMenuType == ChildMenuType.One)
            {
                InspectorLayout.ButtonField("增加子菜单", (Sprite)null, () => _menuChildControl.AddChildMenu(), MenuEditorLayout.ButtonOptions());
            }
            InspectorLayout.ButtonField("删除子菜单", (Sprite)null, () => _menuChildControl.RemoveChildMenu(), MenuEditorLayout.ButtonOptions());
            InspectorLayout.ButtonField("隐藏或打开所有子菜单", (Sprite)null, () => _menuChildControl.ShowOrHideChildForControl(), MenuEditorLayout.ButtonOptions());
        }
    }

    [CustomEditor(typeof(MenuControl.MenuControl))]
    [Register(typeof(IEditor), "MenuEditor")]
    public class MenuEditor : Editor
    {
        private MenuControl.MenuControl _menuControl;

        public override void OnStart()
        {
            base.OnStart();
            _menuControl = inspectorObject.TargetObject as MenuControl.MenuControl;
            // Selecting a menu re-runs EditorCompleted before any button is drawn.
            if (_menuControl != null)
                _menuControl.EditorCompleted();
        }

        public override void OnInspectorGUI()
        {
            base.OnInspectorGUI();
            if (_menuControl == null) return;

            InspectorLayout.ButtonField("增加子菜单", (Sprite)null, () => _menuControl.AddChildMenu(), MenuEditorLayout.ButtonOptions());
            InspectorLayout.ButtonField("删除子菜单", (Sprite)null, () => _menuControl.RemoveChildMenu(), MenuEditorLayout.ButtonOptions());
            // Runs the same re-initialisation as OnStart and entering Action mode, on demand after
            // hierarchy edits.
            InspectorLayout.ButtonField("编辑完毕初始化", (Sprite)null, () => _menuControl.EditorCompleted(), MenuEditorLayout.ButtonOptions());
        }
    }
}
