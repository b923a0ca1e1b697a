/*
 * Spawn hooks: PreSpawnSymbol's result is passed to PostSpawnSymbol, and OnSymbolSpawned is called
 * last.
 */
using UnityEngine;

namespace com.torvinex.unityui {
    public interface SymbolPrePostSpawnable {
        object PreSpawnSymbol();

        void PostSpawnSymbol(object preData, GameObject tempSpawnedObject);

        void OnSymbolSpawned();
    }
}
