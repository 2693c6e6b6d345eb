/*
 * Describes the menu control to the control catalog: its type key, a thumbnail loaded by that key,
 * and a fixed tooltip and display name.
 */
using Autofac;
using UnityEngine;
using Common;

namespace MenuControl
{
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.Normal, controlType = ControlCatalogAttribute.ControlType.Single)]
    [Register(typeof(IControlInfo), "MenuControlInfo")]
    public class MenuControlInfo : IControlInfo
    {
        /// <summary>
        /// Matches the key string used in the control and factory registrations.
        /// </summary>
        public const string ControlType = "MenuControl";

        public string Type
        {
            get { return ControlType; }
        }

        public Texture2D ThumbnailTexture
        {
            get { return ResourceLoader.GetThumbnail(ControlType); }
        }

        public string Tooltip
        {
            get { return "导航菜单"; }
        }

        public string ControlName
        {
            get { return "导航菜单"; }
        }
    }
}
