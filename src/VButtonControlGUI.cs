// The virtual-button control menu that the "Button" control scheme installs (buttons under "Common").
public class VButtonControlGUI : BaseMenu
{
}
