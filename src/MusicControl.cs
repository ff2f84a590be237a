/*
 * The namespace UnitAnimation.cs names in a using directive. The music controllers themselves are
 * global, as MusicControlSystem.cs (which has no such using) finds them.
 */
namespace MusicControl
{
}
