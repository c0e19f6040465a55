/*
 * Enumerations used by the Spine runtime for blending, mix direction and pose, path constraint
 * modes, texture wrapping and bone transform inheritance.
 */
namespace Spine
{
    public enum BlendMode
    {
        Normal = 0,
        Additive = 1,
        Multiply = 2,
        Screen = 3
    }

    public enum MixDirection
    {
        In = 0,
        Out = 1
    }

    public enum MixPose
    {
        Setup = 0,
        Current = 1,
        CurrentLayered = 2
    }

    public enum PositionMode
    {
        Fixed = 0,
        Percent = 1
    }

    public enum RotateMode
    {
        Tangent = 0,
        Chain = 1,
        ChainScale = 2
    }

    public enum SpacingMode
    {
        Length = 0,
        Fixed = 1,
        Percent = 2
    }

    public enum TextureWrap
    {
        MirroredRepeat = 0,
        ClampToEdge = 1,
        Repeat = 2
    }

    /// <summary>
    /// These are bit flags: OnlyTranslation 7 equals 1 | 2 | 4, and NoScaleOrReflection 6 equals 2
    /// | 4, so the value 4 has no name of its own. Normal 0 means no bits are set.
    /// </summary>
    [System.Flags]
    public enum TransformMode
    {
        Normal = 0,
        OnlyTranslation = 7,
        NoRotationOrReflection = 1,
        NoScale = 2,
        NoScaleOrReflection = 6
    }
}
