// Stand-in for the UI editor's other controls that the menu mounts: a button and two images, with
// their factories and skin suites. A control shows the asset names its suite set on it.
using Autofac;
using Common._3dpControl;
using UICommon._3dpControl;
using UnityEngine;

namespace ButtonControl
{
    public class ButtonControl : Control
    {
        public string Normal;
        public string Highlight;
        public string Pressed;
        public string Disable;
    }

    public class ButtonControlFactory : IControlFactory
    {
        public IControl Create() => Mount(new GameObject("Button"));

        public IControl Mount(GameObject controlTemplate) => controlTemplate.AddComponentAndInitialize<ButtonControl>();
    }

    public class ButtonSkinDefine
    {
        public string Normal { get; set; }
        public string Highlight { get; set; }
        public string Pressed { get; set; }
        public string Disable { get; set; }
    }

    public class ButtonSkinSuite : SkinSuiteBase
    {
        public ButtonSkinDefine ButtonSkinDefine { get; } = new ButtonSkinDefine();

        protected override void OnApply(GameObject target)
        {
            var button = target.GetComponent<ButtonControl>();
            button.Normal = ButtonSkinDefine.Normal;
            button.Highlight = ButtonSkinDefine.Highlight;
            button.Pressed = ButtonSkinDefine.Pressed;
            button.Disable = ButtonSkinDefine.Disable;
        }
    }
}

namespace ImageControl
{
    public class ImageControl : Control
    {
        public string AssetName;
    }

    [Register(typeof(IControlFactory), "ImageControl")]
    public class ImageControlFactory : IControlFactory
    {
        public IControl Create() => Mount(new GameObject("Image"));

        public IControl Mount(GameObject controlTemplate) => controlTemplate.AddComponentAndInitialize<ImageControl>();
    }

    public class ImageSkinDefine
    {
        public string AssetName { get; set; }
    }

    public class ImageSkinSuite : SkinSuiteBase
    {
        public ImageSkinDefine ImageSkinDefine { get; } = new ImageSkinDefine();

        protected override void OnApply(GameObject target)
        {
            target.GetComponent<ImageControl>().AssetName = ImageSkinDefine.AssetName;
        }
    }
}

namespace UnityImage
{
    public class UnityImage : Control
    {
        public string AssetName;
    }

    [Register(typeof(IControlFactory), "UnityImage")]
    public class UnityImageFactory : IControlFactory
    {
        public IControl Create() => Mount(new GameObject("UnityImage"));

        public IControl Mount(GameObject controlTemplate) => controlTemplate.AddComponentAndInitialize<UnityImage>();
    }

    public class UnityImageSkinSuite : SkinSuiteBase
    {
        public string AssetName { get; set; }

        protected override void OnApply(GameObject target)
        {
            target.GetComponent<UnityImage>().AssetName = AssetName;
        }
    }
}
