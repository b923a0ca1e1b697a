/*
 * Tests SymbolReference, which copies a symbol prefab registered under a Resources path onto
 * itself. The constructor switches to editor, not playing, and builds a Badge definition with a
 * locked width, a symbol field and one child. It then spawns that symbol onto a 100x50 reference
 * on the HUD. The tests cover respawn, hide flags, unknown names and variable modifiers.
 */
using UnityEngine;
using Xunit;

namespace com.torvinex.unityui.Tests
{
    public class SymbolReferenceTests : RootUITest
    {
        public class Badge : MonoBehaviour
        {
            /// <summary>
            /// Caption, marked with the attribute, is kept from the reference across a respawn;
            /// Stars is taken again from the definition.
            /// </summary>
            [UISymbolField]
            public string Caption;
            public int Stars;
        }

        private GameObject symbol;
        private SymbolReference reference;

        public SymbolReferenceTests()
        {
            Application.isEditor = true;
            // Dispose resets these flags for the next test.
            Application.isPlaying = false;
            symbol = Prefab("Badge", typeof(SymbolDefinition), typeof(UILockedSizeSymbol), typeof(Badge), typeof(CanvasGroup));
            symbol.GetComponent<RectTransform>().sizeDelta = new Vector2(240, 80);
            // With LockWidth the reference takes the symbol's width of 240 but keeps its own
            // height of 50: (240, 50).
            symbol.GetComponent<UILockedSizeSymbol>().LockWidth = true;
            symbol.GetComponent<Badge>().Caption = "New";
            Prefab("Icon").transform.SetParent(symbol.transform, false);
            // Registered so that Resources.Load finds the prefab, or one of its components, under
            // "TestBadge".
            Resources.Register("TestBadge", symbol);
            reference = root.AddPrefabToHud(Prefab("Reference", typeof(SymbolReference)).GetComponent<SymbolReference>());
            reference.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 50);
            reference.SymbolName = "TestBadge";
            reference.Spawn();
        }

        [Fact]
        public void RespawnKeepsVariablesAndTakesTheDefinitionsOtherValues()
        {
            Assert.Equal(new Vector2(240, 50), reference.GetComponent<RectTransform>().sizeDelta);
            reference.GetComponent<Badge>().Caption = "Gold";
            symbol.GetComponent<Badge>().Stars = 5;
            reference.Spawn();
            Engine.Frame(0);
            Badge badge = reference.GetComponent<Badge>();
            Assert.Equal("Gold", badge.Caption);
            Assert.Equal(5, badge.Stars);
            // A respawn leaves one Badge and one child, the copied Icon, with no duplicates from
            // the first spawn.
            Assert.Single(reference.GetComponents<Badge>());
            Assert.Equal(1, reference.transform.childCount);
            Assert.Equal(HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable, reference.transform.GetChild(0).hideFlags);
            Assert.Equal(1, reference.NumComponentsHidden);
            // UnlockChildren clears the hide flags and the count of hidden components.
            reference.UnlockChildren();
            Assert.Equal(HideFlags.None, reference.transform.GetChild(0).hideFlags);
            Assert.Equal(0, reference.NumComponentsHidden);
        }

        [Fact]
        public void MissingSymbolChangesNothing()
        {
            reference.SymbolName = "Missing";
            string log = CaptureLog(reference.Spawn);
            Assert.Contains("no symbol named Missing", log);
            // The failed spawn leaves the three components and the one child from the
            // constructor's spawn in place.
            Assert.Equal(3, reference.spawnedComponents.Count);
            Assert.Equal(1, reference.transform.childCount);
        }

        [Fact]
        public void ModifiersLockOrUnlockAField()
        {
            SymbolDefinition definition = symbol.GetComponent<SymbolDefinition>();
            Badge definitionBadge = symbol.GetComponent<Badge>();
            // Lock forces the definition's "New" over the reference's "Gold". Unlock keeps the
            // reference's 9, where Stars would otherwise be taken from the definition's 0.
            definition.Modifiers.Add(new SymbolVariableModifier { Component = definitionBadge, Field = "Caption", Type = SymbolModType.Lock });
            definition.Modifiers.Add(new SymbolVariableModifier { Component = definitionBadge, Field = "Stars", Type = SymbolModType.Unlock });
            Badge badge = reference.GetComponent<Badge>();
            badge.Caption = "Gold";
            badge.Stars = 9;
            reference.Spawn();
            Assert.Equal("New", badge.Caption);
            Assert.Equal(9, badge.Stars);
        }
    }
}
