/*
 * Stores a serialized sort value and reorders a parent's children by it. ApplyOrdering reads each
 * child's value, using 0 for children without the interface, sorts ascending, then moves each to
 * the front from last to first.
 */
using UnityEngine;

namespace com.torvinex.unityui
{
  public class SAUIOrdering : MonoBehaviour, SAUIOrderable
  {
    [SerializeField]
    private int _UISortOrdering;

    public int UISortOrder
    {
      get
      {
        return _UISortOrdering;
      }
      set
      {
        _UISortOrdering = value;
      }
    }

    public static void ApplyOrdering(Transform parent)
    {
      int childCount = parent.childCount;
      OrderingElement[] eles = new OrderingElement[childCount];
      for (int i = 0; i < childCount; ++i)
      {
        var child = parent.GetChild(i);
        var order = child.GetComponent<SAUIOrderable>();
        eles[i] = new OrderingElement(child, order != null ? order.UISortOrder : 0);
      }

      // Array.Sort is unstable, so equal values may swap relative order.
      System.Array.Sort(eles, (a, b) =>
      {
        return a.order.CompareTo(b.order);
      });

      //Reverse because sibling ordering is inverse to Z-buffer, which is inverse to orderable order
      for (int i = childCount - 1; i >= 0; --i)
      {
        // Orders sorted [0,1,2]: moving 2, then 1, then 0 to the front leaves siblings 0,1,2, so
        // higher values draw on top.
        eles[i].transform.SetSiblingIndex(0);
      }
    }

    private struct OrderingElement
    {
      public Transform transform;
      public int order;

      public OrderingElement(Transform t, int o)
      {
        transform = t;
        order = o;
      }
    }
  }
}
