/*
 * Overrides both fade hooks with empty bodies, so fading does nothing here.
 */
namespace com.torvinex.unityui
{
	public abstract class SAUIAnimationTransition : SAUITransition
	{
		protected override void DoFadeIn(bool instantly)
		{
		}

		protected override void DoFadeOut(bool instantly)
		{
		}
	}
}
