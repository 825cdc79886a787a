/// <summary>
/// Class attribute, repeatable and inherited, that holds one integer order given at construction.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple=true, Inherited=true)]
public class ExecutionOrderAttribute : System.Attribute
{
    public int order;

    public ExecutionOrderAttribute(int order)
    {
        this.order = order;
    }
}
