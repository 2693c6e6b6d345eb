/*
 * Default skin for the whole menu. It paints the background through a UnityImageSkinSuite using
 * MenuSkinDefine.Normal, then registers a fresh MenuChildSkinSuite on each top-level child in
 * MenuControl.MenuChildList. The target must carry MenuControl because that list is iterated.
 */
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using System;
using Common.Serialize;
using UICommon._3dpControl;
using UICommon.Serialize;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using UnityImage;

namespace MenuControl
{
    [Register(typeof(SkinSuiteBase), typeof(MenuControl))]
    public class MenuSkinSuite : SkinSuiteBase
    {
        /// <summary>
        /// Same identifier string as the default in MenuChildSkinSuite.
        /// </summary>
        public override string DefaultIdentifier { get; set; } = "130a190d-5c30-4048-b518-8b08e4a69cdb";
        public MenuSkinDefine MenuSkinDefine { get; set; } = new MenuSkinDefine();

        protected override void OnApply(GameObject target)
        {
            var menuControl = target.GetComponent<MenuControl>();

            RegisterAsSkin(target, new UnityImageSkinSuite() //绘制背景色 
            {
                DefaultIdentifier = DefaultIdentifier,
                AssetName = MenuSkinDefine.Normal
            });

            foreach (var control in menuControl.MenuChildList)
            {
                RegisterAsSkin(control.gameObject, new MenuChildSkinSuite());
            }
        }
    }


}
