/// <summary>
/// Class attribute, repeatable and inherited, that holds a target type and an order increase, which
/// defaults to 10.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public class ExecuteAfterAttribute : System.Attribute
{
    public System.Type targetType;
    public int orderIncrease;

    public ExecuteAfterAttribute(System.Type targetType)
    {
        this.targetType = targetType;
        orderIncrease = 10;
    }
}
