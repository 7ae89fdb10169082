/// <summary>
/// Three switcher events in order: Activate (0), Update (1), Deactivate (2).
/// </summary>
public enum SwitcherEvent {
	Activate,
	Update,
	Deactivate
}
