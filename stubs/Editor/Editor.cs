// Stand-in for the UI editor's framework types that the control is built on: registration,
// controls and factories, the catalog, the runtime service, skins, serialization attributes and
// the inspector. Plain: each does what its callers need and no more.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Autofac
{
    // 启动时按 Key 注册到容器，同时注册为 Service
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(Type service, object key)
        {
            Service = service;
            Key = key;
        }

        public Type Service { get; }
        public object Key { get; }
    }
}

namespace Common
{
    public interface IControlInfo
    {
        string Type { get; }
        Texture2D ThumbnailTexture { get; }
        string Tooltip { get; }
        string ControlName { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ControlCatalogAttribute : Attribute
    {
        public enum CatalogType { Normal }
        public enum ControlType { Single }

        public CatalogType Type { get; set; }
        public ControlType controlType { get; set; }
    }

    public static class ResourceLoader
    {
        // 程序目录下的 Resources/Thumbnail/类型.png，没有则为 null
        public static Texture2D GetThumbnail(string type)
        {
            var path = Path.Combine(AppContext.BaseDirectory, "Resources", "Thumbnail", type + ".png");
            return File.Exists(path) ? new Texture2D { name = type } : null;
        }
    }

    public enum RuntimeMode
    {
        ActionEdit,
        Action
    }

    public interface IRuntime
    {
        event Action<RuntimeMode> RuntimeContextChangedEvent;
        RuntimeMode Mode { get; set; }
    }

    public class RuntimeService : IRuntime
    {
        private RuntimeMode _mode = RuntimeMode.ActionEdit;

        public event Action<RuntimeMode> RuntimeContextChangedEvent;

        public RuntimeMode Mode
        {
            get { return _mode; }
            set
            {
                _mode = value;
                RuntimeContextChangedEvent?.Invoke(value);
            }
        }
    }
}

namespace Common._3dpControl
{
    public interface IControl { }

    public interface IControlFactory
    {
        IControl Create();
        IControl Mount(GameObject controlTemplate);
    }

    public class Control : MonoBehaviour, IControl
    {
        public bool IsInternalControl { get; set; }

        private void Awake() => OnAwake();
        private void Start() => OnStart();

        protected virtual void OnAwake() { }
        protected virtual void OnStart() { }
        protected virtual void OnDestroy() { }
    }

    public static class ControlExtensions
    {
        public static T AddComponentAndInitialize<T>(this GameObject gameObject) where T : Control, new() => gameObject.AddComponent<T>();
    }

    public static class DependencyInjection
    {
        public static Autofac.IContainer Container { get; set; }
    }
}

namespace UICommon
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultValueClassAttribute : Attribute { }

    // 布局文件省略该成员时使用的值
    public class UIDefaultValueAttribute : Attribute
    {
        public UIDefaultValueAttribute(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }
}

namespace UICommon.Serialize
{
    public interface IListNestedControlDeserialize
    {
        IList OnListNestedControlDeserialize(Type memberType, string memberName, object existingList, int listCapacity, JArray jArray);
    }
}

namespace UICommon._3dpControl
{
    public interface IDynamicControlSetter { }

    public abstract class SkinSuiteBase
    {
        private readonly List<KeyValuePair<GameObject, SkinSuiteBase>> _skins = new List<KeyValuePair<GameObject, SkinSuiteBase>>();

        public virtual string DefaultIdentifier { get; set; }

        protected abstract void OnApply(GameObject target);

        protected void RegisterAsSkin(GameObject go, SkinSuiteBase suite)
        {
            _skins.Add(new KeyValuePair<GameObject, SkinSuiteBase>(go, suite));
        }

        // 应用本套皮肤；applyRegistered 时再应用 OnApply 中登记的皮肤
        public void UpdateData(GameObject target, bool applyRegistered)
        {
            _skins.Clear();
            OnApply(target);
            if (!applyRegistered) return;
            foreach (var skin in _skins)
                skin.Value.UpdateData(skin.Key, true);
        }
    }
}

namespace Inspector
{
    public interface IEditor { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CustomEditorAttribute : Attribute
    {
        public CustomEditorAttribute(Type inspectedType)
        {
            InspectedType = inspectedType;
        }

        public Type InspectedType { get; }
    }

    public class InspectorObject
    {
        public object TargetObject { get; set; }
    }

    public abstract class Editor : IEditor
    {
        public InspectorObject inspectorObject { get; set; }

        public virtual void OnStart() { }
        public virtual void OnInspectorGUI() { }
    }
}

namespace Inspector.Layout
{
    public class LayoutOption
    {
        public enum Type { Width, Height }

        // 没有绘制，选项只被接受
        public LayoutOption(Type type, float value) { }
    }
}

namespace Inspector.UI
{
    public static class InspectorLayout
    {
        // 当前面板绘制出的按钮，按顺序
        public static readonly Dictionary<string, Action> Buttons = new Dictionary<string, Action>();

        public static void ButtonField(string label, Sprite icon, Action onClick, params Inspector.Layout.LayoutOption[] options) => Buttons[label] = onClick;
    }
}
