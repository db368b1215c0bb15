namespace Galvelin.Shared.Enum
{
    /// <summary>
    /// Stored as a number on ContactUs.Status; 0 is an enquiry not yet replied to.
    /// </summary>
    public enum ContactUsStatus
    {
        Pending = 0,
        Replied = 1
    }

    public enum MealTypes
    {
        Breakfast = 1,
        HalfBoard = 2,
        FullBoard = 3
    }
}
