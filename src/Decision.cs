/// <summary>
/// Five values 0 to 4: Once, Occupy, Idle, and request forms of Once and Occupy.
/// </summary>
public enum Decision {
    Once,
    Occupy,
    Idle,
    RequestOnce,
    RequestOccupy,
}
