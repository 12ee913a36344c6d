/*
 * Plain data for one menu entry: name, display text, an optional submenu, an optional action for
 * selection, and a go-back flag.
 */
using System;

namespace VelteNix.Menu.Model
{
    public class MenuItem : IMenuItem
    {
        #region IMenuContent Members

        public string Name { get; set; }

        public string Text { get; set; }

        #endregion
        #region IMenuItem

        public IMenuNode SubMenu { get; set; }
        public Action SelectedAction { get; set; }
        public bool GoBackAfterSelect { get; set; }

        #endregion
    }
}
