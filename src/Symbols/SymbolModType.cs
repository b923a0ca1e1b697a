/*
 * NA means no override; Lock and Unlock control whether a kept value is overwritten.
 */
namespace com.torvinex.unityui {
    public enum SymbolModType {
        NA,
        Lock,
        Unlock
    }
}
