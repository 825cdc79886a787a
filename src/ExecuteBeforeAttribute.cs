/// <summary>
/// Class attribute, repeatable and inherited, that holds a target type and an order decrease, which
/// defaults to 10.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public class ExecuteBeforeAttribute : System.Attribute
{
    public System.Type targetType;
    public int orderDecrease;

    public ExecuteBeforeAttribute(System.Type targetType)
    {
        this.targetType = targetType;
        orderDecrease = 10;
    }
}
