/*
 * Image effect kinds numbered 1 to 8 explicitly, so 0, held by any unset field, matches none.
 */
using UnityEngine;

public enum Enum_ImageEffectType
{
    Tonemapping = 1,
    BloomAndLensFlares = 2,
    ContrastEnhance = 3,
    SunShafts = 4,
    AntialiasingAsPostEffect = 5,
    SSAOEffect = 6,
    DepthOfFieldScatter = 7,
    ColorCorrectionCurves = 8,
}
