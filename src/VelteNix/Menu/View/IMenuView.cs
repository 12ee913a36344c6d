/*
 * Contract for a menu view that steps through items, selects and goes back.
 */
namespace VelteNix.Menu.View
{
    public interface IMenuView
    {
        bool Active {get;}
        bool Initialized {get;}

        void Back();
        void Select();
        void NextItem();
        void PrevItem();
    }
}
