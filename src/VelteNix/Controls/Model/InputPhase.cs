namespace VelteNix.Controls.Model
{
    public enum InputPhase
    {
        Interact,
        Up,
        Down,
        Left,
        Right,
        TriggerMenu,
        Cancel_Menu,
        Tap_SpecialZone
    }
}
