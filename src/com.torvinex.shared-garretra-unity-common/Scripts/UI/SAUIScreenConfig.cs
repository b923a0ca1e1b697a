/*
 * Data holder pairing screen orientations with an inset and a width-or-height match value.
 */
using UnityEngine;

namespace com.torvinex.unityui
{
  public class SAUIScreenConfig
  {
    public ScreenOrientation[] ScreenOrientations;
    public RectOffset Offset;

    private float _scalerMatchWidthOrHeight;

    public float ScalerMatchWidthOrHeight {
      get {
        return _scalerMatchWidthOrHeight;
      }
      set {
        // Clamped to 0..1, so 1.4 is stored as 1.
        _scalerMatchWidthOrHeight = Mathf.Clamp01(value);
      }
    }
  }
}
