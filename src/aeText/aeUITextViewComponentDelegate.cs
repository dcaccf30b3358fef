/*
 * Callbacks a text view component raises before it draws a label and after drawing ends.
 */
namespace aeText
{
	public interface aeUITextViewComponentDelegate
	{
		void OnTextViewWillDrawStart(aeUITextViewComponent textViewComponent, int labelIndex);
		void OnTextViewDrawEnded(aeUITextViewComponent textViewComponent);
	}
}
