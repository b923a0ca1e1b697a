/*
 * Interface for UI objects that expose a read-only integer sort order.
 */
namespace com.torvinex.unityui {
    public interface SAUIOrderable {
        int UISortOrder { get; }
    }
}
