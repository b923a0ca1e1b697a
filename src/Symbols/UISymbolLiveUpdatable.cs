/*
 * Obsolete symbol callback interface; its attribute points to SymbolPrePostSpawnable instead.
 */
using System;

namespace com.torvinex.unityui {
    [Obsolete]
    public interface UISymbolLiveUpdatable {
        [Obsolete("NO LONGER SUPPORTED, use SymbolPrePostSpawnable instead.")]
        void OnSymbolUpdated();
    }
}
