/*
 * Registered factory for the menu control. Create builds the menu hierarchy with MenuCreator and
 * then mounts it, while Mount alone attaches MenuControl to an existing object and wires up its
 * background image control through MenuControlMountFactory.
 */
using UICommon._3dpControl;
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using System;
using Common.Serialize;
using UICommon.Serialize;
using UnityEngine;
using UnityObject = UnityEngine.Object;
using ButtonControl;
using ImageControl;

namespace MenuControl
{
    [Register(typeof(IControlFactory), "MenuControl")]
    public class MenuControlFactory : IControlFactory
    {
        private MenuCreator _menuCreator;
        public IControl Create()
        {
            _menuCreator = new MenuCreator();
            var go = _menuCreator.Create();
            return Mount(go);
        }

        public IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
            {
                throw new ArgumentNullException("controlTemplate");
            }

            // The MenuControl component is added first, and the background image control is then
            // mounted on the same object.
            var control = controlTemplate.AddComponentAndInitialize<MenuControl>();

            control.BackGroundImage =
                (UnityImage.UnityImage)new MenuControlMountFactory().MountUnityImage(controlTemplate);
            return control;
        }
    }
}
