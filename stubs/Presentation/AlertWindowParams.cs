// Stand-in for the game's presentation layer (the alert window's contents): the message and what closing it does.
using System;

public class AlertWindowParams
{
	public string message;
	public Action closeFunc;
}
