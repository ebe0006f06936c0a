// Plain stand-ins for the engine's standard image effects: no renderer runs here, so each is only a
// behaviour that can be switched on and off.
using UnityEngine;

public class SepiaToneEffect : MonoBehaviour { }
public class ColorCorrectionCurves : MonoBehaviour { }
public class Vignetting : MonoBehaviour { }
public class NoiseEffect : MonoBehaviour { }
