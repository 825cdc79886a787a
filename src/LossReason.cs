/// <summary>
/// Reasons a game can be lost, with NotLoss meaning no loss.
/// </summary>
public enum LossReason
{
    NotLoss,
    Quest,
    DeadMan,
    LossByFill
}
