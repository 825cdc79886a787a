using System;
using System.Collections.Generic;
using System.Linq;
using UnityEditor;

/// <summary>
/// Hands every script's start-up order to the engine when the editor loads the scripts:
/// ExecutionOrder sets it, ExecuteAfter puts it after its targets and ExecuteBefore before them,
/// and a script with none of them keeps 0.
/// </summary>
[InitializeOnLoad]
public static class ExecutionOrderSetter
{
    static ExecutionOrderSetter()
    {
        var orders = new Dictionary<Type, int>();
        foreach (var script in MonoImporter.GetAllRuntimeMonoScripts().Where(s => s.GetClass() != null))
        {
            var order = OrderOf(script.GetClass(), orders);
            if (MonoImporter.GetExecutionOrder(script) != order)
            {
                MonoImporter.SetExecutionOrder(script, order);
            }
        }
    }

    /// <summary>
    /// Targets are ordered first; after several targets the largest order wins, before several the
    /// smallest.
    /// </summary>
    private static int OrderOf(Type type, Dictionary<Type, int> orders)
    {
        if (orders.TryGetValue(type, out var known))
            return known;

        var fixedOrder = type.GetCustomAttributes(typeof(ExecutionOrderAttribute), true).Cast<ExecutionOrderAttribute>().ToList();
        var after = type.GetCustomAttributes(typeof(ExecuteAfterAttribute), true).Cast<ExecuteAfterAttribute>().ToList();
        var before = type.GetCustomAttributes(typeof(ExecuteBeforeAttribute), true).Cast<ExecuteBeforeAttribute>().ToList();

        var order = 0;
        if (fixedOrder.Any())
            order = fixedOrder.First().order;
        else if (after.Any())
            order = after.Max(a => OrderOf(a.targetType, orders) + a.orderIncrease);
        else if (before.Any())
            order = before.Min(b => OrderOf(b.targetType, orders) - b.orderDecrease);

        return orders[type] = order;
    }
}
