// Stand-in for the game's presentation layer (the alert window): the window type WindowManager opens for an alert.
public class AlertWindow
{
}
