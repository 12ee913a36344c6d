using System;

namespace VelteNix.Menu.Model
{
    public interface IMenuItem
    {
        string Name { get; set; }

        string Text { get; set; }

        IMenuNode SubMenu { get; set; }
        Action SelectedAction { get; set; }
        bool GoBackAfterSelect { get; set; }
    }
}
