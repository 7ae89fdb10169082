/// <summary>
/// Two values, And (0) and Or (1), naming how flags combine.
/// </summary>
public enum FlagType {
    And,
    Or
}
