/// <summary>
/// Five approval states from Pending to PartiallyAllowed, with implicit values 0 to 4.
/// </summary>
public enum ApprovalLevel
{
    Pending,
    Allowed,
    PartiallyDeclined,
    Declined,
    PartiallyAllowed
}
