/*
 * Callback type that takes a Spine.Event, declared in the Playables namespace.
 */
namespace Spine.Unity.Playables
{
    public delegate void SpineEventDelegate(Spine.Event e);
}
