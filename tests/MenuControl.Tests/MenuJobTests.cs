/*
 * Tests drive the menu control the way its host does: each builds a menu on the stage or loads it
 * from menu.json, then acts through inspector button presses, selection, member setting, runtime
 * mode changes and clicks, and checks the resulting object tree by path under the stage root. Each
 * helper that acts ends with Frame.Tick so per-frame updates run before assertions. Stage, the
 * frame loop and the DI container are static and shared by every test, which is why tests must not
 * run in parallel.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using Common;
using Common._3dpControl;
using Common.Serialize;
using Common.UGUI;
using Inspector.UI;
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// 引擎状态是静态的
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MenuControl.Tests
{
    // 与宿主一样经由编辑器替身：启动、舞台、面板按钮、加载、运行模式、帧与点击
    public class MenuJobTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the stage is started before each one with
        /// the assembly that holds the menu types.
        /// </summary>
        public MenuJobTests()
        {
            Stage.Start(typeof(MenuControl).Assembly);
        }

        /// <summary>
        /// Creates the menu by type name and applies its default skin, then ticks once so the entry
        /// and images set up during creation are in place before tests look them up.
        /// </summary>
        private static MenuControl CreateMenu()
        {
            var menu = (MenuControl)Stage.Create("MenuControl");
            Stage.Skin(menu);
            Frame.Tick();
            return menu;
        }

        /// <summary>
        /// Reads menu.json from the working directory; later assertions expect it to hold a
        /// vertically laid out menu with three top-level entries.
        /// </summary>
        private static MenuControl LoadMenu()
        {
            var menu = (MenuControl)LayoutLoader.Load(File.ReadAllText("menu.json"));
            Frame.Tick();
            return menu;
        }

        /// <summary>
        /// Paths are relative to the stage root, e.g. "Menu/Item1/ChildMenu/Item1" is the first
        /// nested entry of the first top-level entry; a missing path yields null, which tests use
        /// to check removals.
        /// </summary>
        private static GameObject Find(string path) => Stage.Root.transform.Find(path)?.gameObject;

        /// <summary>
        /// Mirrors an editor action: select the control at the path, then press the inspector
        /// button with the given label. The path must exist, otherwise GetComponent is called on
        /// null.
        /// </summary>
        private static void Press(string path, string label)
        {
            Stage.Select(Find(path).GetComponent<Control>());
            Stage.Press(label);
            Frame.Tick();
        }

        private static void SetMode(RuntimeMode mode)
        {
            DependencyInjection.Container.Resolve<IRuntime>().Mode = mode;
            Frame.Tick();
        }

        /// <summary>
        /// Each path becomes a GameObject reported as hit by the click; no paths models a click
        /// that hits nothing, and several paths model overlapping objects all hit at once.
        /// </summary>
        private static void Click(params string[] paths)
        {
            Stage.Click(paths.Select(Find).ToArray());
            Frame.Tick();
        }

        /// <summary>
        /// An entry counts as open only if both its child container and its selected highlight are
        /// active, so an entry showing just one of them counts as closed.
        /// </summary>
        private static bool IsOpen(string item) => Find(item + "/ChildMenu").activeSelf && Find(item + "/Button/SelectedImage").activeSelf;

        private static bool IsInternal(string path) => Find(path).GetComponent<Control>().IsInternalControl;

        [Fact]
        public void Catalog_ListsMenuWithLabelAndThumbnail()
        {
            // Single also asserts that exactly one control description is registered in the
            // container.
            var info = DependencyInjection.Container.Resolve<IEnumerable<IControlInfo>>().Single();
            Assert.Equal(("MenuControl", "导航菜单", "导航菜单", "MenuControl"),
                (info.Type, info.ControlName, info.Tooltip, info.ThumbnailTexture?.name));
        }

        [Fact]
        public void Create_BuildsMenuWithOneSkinnedEntry()
        {
            var menu = CreateMenu();
            Assert.Equal("MenuBackground", menu.BackGroundImage.AssetName);
            var entry = Assert.Single(menu.MenuChildList);
            Assert.Same(entry, Find("Menu/Item1").GetComponent<MenuChildControl>());
            Assert.Equal(("MenuButtonNormal", "MenuSelected", "MenuArrow"), (entry.Button.Normal, entry.SelectedImage.AssetName, entry.ArrowImage.AssetName));
            // A freshly created entry starts with its submenu closed.
            Assert.False(IsOpen("Menu/Item1"));
        }

        [Fact]
        public void MenuEditor_AddsSkinnedEntryAndRemovesLast()
        {
            var menu = CreateMenu();
            Press("Menu", "增加子菜单");
            Assert.Equal("MenuButtonNormal", Find("Menu/Item2").GetComponent<MenuChildControl>().Button.Normal);
            // The added entry appears both in the object tree and in GetMenuChildList.
            Assert.Equal(2, menu.GetMenuChildList().Count);
            Press("Menu", "删除子菜单");
            Assert.Null(Find("Menu/Item2"));
            Assert.Single(menu.MenuChildList);
            Assert.Single(menu.GetMenuChildList());
        }

        [Fact]
        public void MenuChildEditor_AddsShownNestedEntryAndRemovesIt()
        {
            var menu = CreateMenu();
            Press("Menu/Item1", "增加子菜单");
            var entry = menu.MenuChildList[0];
            // A nested entry goes under the parent's ChildMenu object, and adding it opens the
            // parent.
            Assert.Same(Assert.Single(entry.MenuChildList), Find("Menu/Item1/ChildMenu/Item1").GetComponent<MenuChildControl>());
            Assert.True(IsOpen("Menu/Item1"));
            Press("Menu/Item1", "删除子菜单");
            Assert.Empty(entry.MenuChildList);
            // Removal destroys the child object as well as dropping it from the list.
            Assert.Equal(0, Find("Menu/Item1/ChildMenu").transform.childCount);
        }

        [Fact]
        public void ShowOrHide_TogglesNestedSubmenusAndInternalFlags()
        {
            CreateMenu();
            Press("Menu/Item1", "增加子菜单");
            Press("Menu/Item1/ChildMenu/Item1", "增加子菜单");
            // One press on the top entry closes the whole subtree; hidden descendants are flagged
            // internal while the pressed entry itself is not.
            Press("Menu/Item1", "隐藏或打开所有子菜单");
            Assert.False(IsOpen("Menu/Item1") || IsOpen("Menu/Item1/ChildMenu/Item1"));
            Assert.True(IsInternal("Menu/Item1/ChildMenu/Item1/Button/ArrowImage"));
            Assert.True(IsInternal("Menu/Item1/ChildMenu/Item1/ChildMenu/Item1"));
            Assert.False(IsInternal("Menu/Item1"));

            // A second press reopens both levels and clears the internal flags.
            Press("Menu/Item1", "隐藏或打开所有子菜单");
            Assert.True(IsOpen("Menu/Item1") && IsOpen("Menu/Item1/ChildMenu/Item1"));
            Assert.False(IsInternal("Menu/Item1/ChildMenu/Item1/Button/ArrowImage"));
            Assert.False(IsInternal("Menu/Item1/ChildMenu/Item1/ChildMenu/Item1"));
        }

        [Fact]
        public void SelectingMenu_ClosesSubmenusAndSetsArrows()
        {
            var menu = CreateMenu();
            Press("Menu/Item1", "增加子菜单");
            // The type is set directly with no tick, so the arrow state below comes from the
            // selection update.
            menu.MenuChildList[0].ChildMenuType = ChildMenuType.One;
            Stage.Select(menu);
            Assert.False(IsOpen("Menu/Item1"));
            var arrow = Find("Menu/Item1/Button/ArrowImage");
            Assert.True(arrow.activeSelf);
            // An entry of type One shows its arrow turned by -90 degrees, while the nested entry's
            // arrow stays hidden.
            Assert.Equal(-90, arrow.transform.localEulerAngles.z);
            Assert.False(Find("Menu/Item1/ChildMenu/Item1/Button/ArrowImage").activeSelf);
            Assert.True(IsInternal("Menu/Item1/ChildMenu/Item1"));
        }

        [Fact]
        public void Properties_SetEntryTypeAndMenuLayout()
        {
            var menu = CreateMenu();
            // SetMember takes member names and string values, as the loader does for text input.
            LayoutLoader.SetMember(menu, "LayoutType", "Vertical");
            LayoutLoader.SetMember(menu.MenuChildList[0], "ChildMenuType", "One");
            // Only one layout group is left on the menu object after the change, and it is
            // vertical.
            Assert.IsType<VerticalLayoutGroup>(Assert.Single(Find("Menu").GetComponents<HorizontalOrVerticalLayoutGroup>()));
            Assert.Equal(ChildMenuType.One, Find("Menu/Item1").GetComponent<MenuChild>().ChildType);
        }

        [Fact]
        public void Load_RebuildsNestedEntriesWithSavedSkinAndDefaults()
        {
            var menu = LoadMenu();
            // Loaded entry types, in file order: One, None, Two.
            Assert.Equal(new[] { ChildMenuType.One, ChildMenuType.None, ChildMenuType.Two }, menu.MenuChildList.Select(entry => entry.ChildMenuType));
            // 数字枚举；省略的成员取 [UIDefaultValue]
            Assert.Equal(new[] { ChildMenuType.None, ChildMenuType.Two }, menu.MenuChildList[0].MenuChildList.Select(entry => entry.ChildMenuType));
            // None 项：文件列出一个，实际没有
            Assert.Empty(menu.MenuChildList[1].MenuChildList);
            // Skin names saved in the file are kept; the third entry had no button skin, so it
            // stays null.
            Assert.Equal(("SavedBackground", "SavedButton", null), (menu.BackGroundImage.AssetName, menu.MenuChildList[0].Button.Normal, menu.MenuChildList[2].Button.Normal));
            Assert.NotNull(Find("Menu").GetComponent<VerticalLayoutGroup>());
        }

        [Fact]
        public void Skin_AppliesBackgroundAndTopLevelEntries()
        {
            var menu = LoadMenu();
            Stage.Select(menu);
            // Skinning reaches the background and top-level entries only; the nested entry's
            // button keeps its null skin.
            Stage.Skin(menu);
            Assert.Equal("MenuBackground", menu.BackGroundImage.AssetName);
            Assert.All(menu.MenuChildList, entry => Assert.Equal(("MenuButtonNormal", "MenuButtonPressed", "MenuSelected", "MenuArrow"),
                (entry.Button.Normal, entry.Button.Pressed, entry.SelectedImage.AssetName, entry.ArrowImage.AssetName)));
            Assert.Null(menu.MenuChildList[0].MenuChildList[0].Button.Normal);
        }

        [Fact]
        public void Running_ClicksOutsideTheMenuCloseSubmenus_NotInActionEdit()
        {
            var menu = CreateMenu();
            Stage.Create("ImageControl");
            Press("Menu/Item1", "增加子菜单");
            // In edit mode a click on nothing leaves the submenu open; switching to Action mode
            // closes it.
            Click();
            Assert.True(IsOpen("Menu/Item1"));
            SetMode(RuntimeMode.Action);
            Assert.False(IsOpen("Menu/Item1"));

            menu.MenuChildList[0].OnChildMenuButtonClick();
            Click("Menu");
            Assert.True(IsOpen("Menu/Item1"));
            // 菜单压在背景图上：两者都被命中
            Click("Menu", "Image");
            Assert.True(IsOpen("Menu/Item1"));
            Click("Image");
            Assert.False(IsOpen("Menu/Item1"));
            menu.MenuChildList[0].OnChildMenuButtonClick();
            Click();
            Assert.False(IsOpen("Menu/Item1"));
        }

        [Fact]
        public void DestroyedMenu_StopsListening()
        {
            var menu = CreateMenu();
            // Record.Exception returns null when nothing is thrown, so a mode change after
            // destruction must not reach the destroyed menu.
            Object.Destroy(menu.gameObject);
            Assert.Null(Record.Exception(() => SetMode(RuntimeMode.Action)));
        }

        [Fact]
        public void EntryActions_ButtonClickAndCallsOpenAndClose()
        {
            var menu = CreateMenu();
            SetMode(RuntimeMode.Action);
            // With no children, a button click does not open the entry.
            Click("Menu/Item1/Button");
            Assert.False(IsOpen("Menu/Item1"));

            Press("Menu/Item1", "增加子菜单");
            Press("Menu/Item1/ChildMenu/Item1", "增加子菜单");
            // The first click closes both open levels; the second reopens the top entry, and the
            // nested one is opened by its own call.
            Click("Menu/Item1/Button");
            Assert.False(IsOpen("Menu/Item1") || IsOpen("Menu/Item1/ChildMenu/Item1"));
            Click("Menu/Item1/Button");
            Assert.True(IsOpen("Menu/Item1"));

            var nested = menu.MenuChildList[0].MenuChildList[0];
            nested.OnChildMenuButtonClick();
            Assert.True(IsOpen("Menu/Item1/ChildMenu/Item1"));
            // HideChild on the top entry closes the nested level too.
            menu.MenuChildList[0].HideChild();
            Assert.False(IsOpen("Menu/Item1") || IsOpen("Menu/Item1/ChildMenu/Item1"));
        }

        [Fact]
        public void NoneEntry_OffersNoAddHoldsNoneAndDoesNotOpen()
        {
            var menu = CreateMenu();
            Press("Menu/Item1", "增加子菜单");
            var entry = menu.MenuChildList[0];
            // The entry keeps the child added earlier; HideChild closes it before the None checks.
            entry.ChildMenuType = ChildMenuType.None;
            entry.HideChild();
            Stage.Select(entry);
            // A None entry offers no add button, and calling AddChildMenu and the button handler
            // directly still adds nothing and opens nothing.
            Assert.DoesNotContain("增加子菜单", InspectorLayout.Buttons.Keys);
            entry.AddChildMenu();
            entry.OnChildMenuButtonClick();
            Assert.Single(entry.MenuChildList);
            Assert.False(IsOpen("Menu/Item1"));
        }

        [Fact]
        public void Remove_FromEmptySubmenuOrMenu_ChangesNothing()
        {
            var menu = CreateMenu();
            // Removing from an entry with no children is a no-op; the second removal on the menu
            // runs on an empty list and must not throw.
            Press("Menu/Item1", "删除子菜单");
            Assert.NotNull(Find("Menu/Item1"));
            Assert.Empty(menu.MenuChildList[0].MenuChildList);
            Press("Menu", "删除子菜单");
            Press("Menu", "删除子菜单");
            Assert.Empty(menu.MenuChildList);
            Assert.Empty(menu.GetMenuChildList());
        }
    }
}
