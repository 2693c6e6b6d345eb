// Stand-in for the UI editor's own parts: start-up (the [Register] container), the stage, the
// inspector, skins and the layout loader. The example host and the tests drive the control here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using Common._3dpControl;
using Common.UGUI;
using Inspector;
using Inspector.UI;
using Newtonsoft.Json.Linq;
using UICommon;
using UICommon._3dpControl;
using UICommon.Serialize;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Common.UGUI
{
    public static class Stage
    {
        private static Editor _editor;

        public static GameObject Root { get; private set; }
        public static Control Selected { get; private set; }

        // 注册各程序集（及本程序集）中带 [Register] 的类，重建舞台
        public static void Start(params Assembly[] assemblies)
        {
            if (Root != null) Object.Destroy(Root);
            var builder = new ContainerBuilder();
            foreach (var type in assemblies.Append(typeof(Stage).Assembly).SelectMany(assembly => assembly.GetTypes()))
            {
                foreach (var register in type.GetCustomAttributes<RegisterAttribute>())
                    builder.RegisterType(type).Keyed(register.Key, register.Service).As(register.Service);
            }
            builder.RegisterType<RuntimeService>().As<IRuntime>().SingleInstance();
            DependencyInjection.Container = builder.Build();
            Root = new GameObject("Stage");
            Root.AddComponent<Canvas>();
            Root.AddComponent<GraphicRaycaster>();
            Select(null);
        }

        public static Control Create(string type)
        {
            var control = (Control)DependencyInjection.Container.ResolveKeyed<IControlFactory>(type).Create();
            control.transform.SetParent(Root.transform);
            return control;
        }

        // 应用为该控件类型注册的皮肤
        public static void Skin(Control control)
        {
            if (DependencyInjection.Container.TryResolveKeyed(control.GetType(), typeof(SkinSuiteBase), out var suite))
                ((SkinSuiteBase)suite).UpdateData(control.gameObject, true);
        }

        // 选中控件：启动 [CustomEditor] 指向其类型的编辑器并绘制面板
        public static void Select(Control control)
        {
            Selected = control;
            _editor = control == null ? null : DependencyInjection.Container.Resolve<IEnumerable<IEditor>>().OfType<Editor>()
                .FirstOrDefault(editor => editor.GetType().GetCustomAttribute<CustomEditorAttribute>()?.InspectedType == control.GetType());
            if (_editor != null)
            {
                _editor.inspectorObject = new InspectorObject { TargetObject = control };
                _editor.OnStart();
            }
            Draw();
        }

        public static void Draw()
        {
            InspectorLayout.Buttons.Clear();
            _editor?.OnInspectorGUI();
        }

        public static void Press(string label)
        {
            if (!InspectorLayout.Buttons.TryGetValue(label, out var onClick))
                throw new ArgumentException("no button " + label);
            onClick();
            Draw();
        }

        // 下一帧的点击，targets 为指针下的物体，最上层在前（空为空白处）
        public static void Click(params GameObject[] targets)
        {
            EventSystem.current.pointerGameObjects = targets;
            Input.Click();
        }
    }
}

namespace Common.Serialize
{
    // 布局文件（JSON）：Type 为控件类型，成员按名字，列表为对象数组，控件成员为嵌套对象
    public static class LayoutLoader
    {
        public static Control Load(string json)
        {
            var data = JObject.Parse(json);
            var control = Stage.Create((string)data["Type"]);
            Fill(control, data);
            return control;
        }

        private static void Fill(object target, JObject data)
        {
            var members = target.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance)
                .Where(member => member is FieldInfo || member is PropertyInfo property && property.CanWrite).ToList();
            var useDefaults = target.GetType().IsDefined(typeof(DefaultValueClassAttribute));
            foreach (var member in members.Where(member => !IsNested(member)))
            {
                var defaultValue = member.GetCustomAttribute<UIDefaultValueAttribute>();
                var token = data[member.Name] ?? (useDefaults && defaultValue != null ? JToken.FromObject(defaultValue.Value) : null);
                if (token != null) SetValue(target, member, token);
            }
            foreach (var member in members.Where(IsNested))
            {
                if (data[member.Name] is JObject child)
                {
                    Fill(GetValue(target, member), child);
                }
                else if (data[member.Name] is JArray array && target is IListNestedControlDeserialize owner)
                {
                    var items = owner.OnListNestedControlDeserialize(MemberType(member), member.Name, GetValue(target, member), array.Count, array);
                    for (var i = 0; i < items.Count && i < array.Count; i++)
                        Fill(items[i], (JObject)array[i]);
                }
            }
        }

        // 设置成员的值（枚举可用名字或数字）
        public static void SetMember(object target, string name, JToken value)
        {
            SetValue(target, target.GetType().GetMember(name).FirstOrDefault(m => m is FieldInfo || m is PropertyInfo)
                ?? throw new ArgumentException("no member " + name), value);
        }

        private static void SetValue(object target, MemberInfo member, JToken value)
        {
            var converted = value.ToObject(MemberType(member));
            if (member is FieldInfo field) field.SetValue(target, converted);
            else ((PropertyInfo)member).SetValue(target, converted);
        }

        private static bool IsNested(MemberInfo member) => typeof(Control).IsAssignableFrom(MemberType(member)) || typeof(IList).IsAssignableFrom(MemberType(member));

        private static Type MemberType(MemberInfo member) => member is FieldInfo field ? field.FieldType : ((PropertyInfo)member).PropertyType;

        private static object GetValue(object target, MemberInfo member) => member is FieldInfo field ? field.GetValue(target) : ((PropertyInfo)member).GetValue(target);
    }
}
