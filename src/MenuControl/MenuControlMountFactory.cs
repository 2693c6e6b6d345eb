/*
 * Attaches control components to the parts of a menu object. MountMenuChild adds a
 * MenuChildControl to an object carrying MenuChild and mounts a button and two image controls on
 * fixed child paths. The image factories are resolved from the DI container by key, while the
 * button factory is created directly.
 */
using MeldeLor.UI;
using System;
using UnityEngine;
using UnityObject = UnityEngine.Object;
using Common._3dpControl;
using Autofac;
using ButtonControl;
using ImageControl;
using UICommon._3dpControl;
using UnityImage;

namespace MenuControl
{
    class MenuControlMountFactory
    {
        public void MountMenuChild(GameObject controlTemplate)
        {
            if (controlTemplate == null)
            {
                throw new ArgumentNullException("controlTemplate");
            }

            // The template must carry MenuChild. menuChild.gameObject is the template itself, so
            // the control lands on the same object.
            var menuChild = controlTemplate.GetComponent<MenuChild>();
            var control = menuChild.gameObject.AddComponentAndInitialize<MenuChildControl>();

            // The paths Button, Button/SelectedImage and Button/ArrowImage must exist, and each
            // cast assumes the factory returns the matching control type.
            control.Button = (ButtonControl.ButtonControl)MountButton(control.transform.Find("Button").gameObject);
            control.SelectedImage =
                (ImageControl.ImageControl)MountImage(control.transform.Find("Button/SelectedImage").gameObject);

            control.ArrowImage =
                (ImageControl.ImageControl)MountImage(control.transform.Find("Button/ArrowImage").gameObject);
        }

        public IControl MountImage(GameObject control)
        {
            var factory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("ImageControl");
            return factory.Mount(control);
        }

        public IControl MountUnityImage(GameObject control)
        {
            var factory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityImage");
            return factory.Mount(control);
        }

        public IControl MountButton(GameObject control)
        {
            var factory = new ButtonControlFactory();
            return factory.Mount(control);
        }
    }
}
