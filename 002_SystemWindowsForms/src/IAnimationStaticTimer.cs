/*
 * Declares one parameterless method, Animationing, that implementing types must provide.
 */
namespace System.Windows.Forms
{
    public interface IAnimationStaticTimer
    {
        void Animationing();
    }
}
