// The start: does the UI editor's part on the stand-in in stubs/. One command a line on standard
// input; after each, a frame and the stage tree.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autofac;
using Common;
using Common._3dpControl;
using Common.Serialize;
using Common.UGUI;
using Inspector.UI;
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace MenuHost
{
    internal static class Program
    {
        private static void Main()
        {
            Stage.Start(typeof(MenuControl.MenuControl).Assembly);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(' ', 2);
                if (words[0] == "") continue;
                try
                {
                    Run(words[0], words.Length > 1 ? words[1].Trim() : "");
                    Frame.Tick();
                    Stage.Draw();
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message.Split('\n')[0]);
                }
                Print(Stage.Root, 0);
                if (Stage.Selected != null)
                    Console.WriteLine("selected " + Stage.Selected.name + ": " + string.Join(" | ", InspectorLayout.Buttons.Keys));
            }
        }

        private static void Run(string command, string argument)
        {
            switch (command)
            {
                case "catalog":
                    foreach (var info in DependencyInjection.Container.Resolve<IEnumerable<IControlInfo>>())
                        Console.WriteLine(info.Type + " " + info.ControlName + " (" + info.Tooltip + ") thumbnail " + info.ThumbnailTexture?.name);
                    break;
                case "create":
                    Stage.Skin(Stage.Create(argument));
                    break;
                case "load":
                    LayoutLoader.Load(File.ReadAllText(argument));
                    break;
                case "select":
                    Stage.Select(Find(argument).GetComponent<Control>() ?? throw new ArgumentException("no control on " + argument));
                    break;
                case "press":
                    Stage.Press(argument);
                    break;
                case "set":
                    var pair = argument.Split(' ', 2);
                    LayoutLoader.SetMember(Selected(), pair[0], pair.Length > 1 ? pair[1] : "");
                    break;
                case "skin":
                    Stage.Skin(Selected());
                    break;
                case "mode":
                    DependencyInjection.Container.Resolve<IRuntime>().Mode = Enum.Parse<RuntimeMode>(argument);
                    break;
                case "click":
                    Stage.Click(argument.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Find).ToArray());
                    break;
                case "call":
                    var method = Selected().GetType().GetMethod(argument, Type.EmptyTypes) ?? throw new ArgumentException("no method " + argument);
                    method.Invoke(Selected(), BindingFlags.DoNotWrapExceptions, null, null, null);
                    break;
                case "destroy":
                    Object.Destroy(Selected().gameObject);
                    Stage.Select(null);
                    break;
                default:
                    throw new ArgumentException("unknown command " + command);
            }
        }

        private static Control Selected()
        {
            return Stage.Selected ?? throw new InvalidOperationException("nothing selected");
        }

        private static GameObject Find(string path)
        {
            return Stage.Root.transform.Find(path)?.gameObject ?? throw new ArgumentException("no object " + path);
        }

        /// <summary>
        /// 一行一个物体：名字、隐藏、控件（internal）、显示的资源、菜单项类型、箭头角度、布局
        /// </summary>
        private static void Print(GameObject go, int depth)
        {
            var line = new string(' ', depth * 2) + go.name + (go.activeSelf ? "" : " hidden");
            foreach (var control in go.GetComponents<Control>())
                line += " " + control.GetType().Name + (control.IsInternalControl ? " internal" : "") + Asset(control);
            var menuChild = go.GetComponent<MenuChild>();
            if (menuChild != null) line += " type=" + menuChild.ChildType;
            if (go.name == "ArrowImage") line += " angle=" + go.transform.localEulerAngles.z;
            var layout = go.GetComponent<HorizontalOrVerticalLayoutGroup>();
            if (layout != null) line += " " + layout.GetType().Name;
            Console.WriteLine(line);
            foreach (Transform child in go.transform)
                Print(child.gameObject, depth + 1);
        }

        private static string Asset(Control control)
        {
            var asset = control is ButtonControl.ButtonControl button ? button.Normal
                : control is ImageControl.ImageControl image ? image.AssetName
                : (control as UnityImage.UnityImage)?.AssetName;
            return asset == null ? "" : "=" + asset;
        }
    }
}
