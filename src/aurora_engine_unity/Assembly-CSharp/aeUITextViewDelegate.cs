/// <summary>
/// Callbacks a text view raises before it draws a label and after it finishes.
/// </summary>
public interface aeUITextViewDelegate
{
	void OnTextViewWillDrawStart(aeUITextView textViewComponent, int labelIndex);
	void OnTextViewDrawEnded(aeUITextView textViewComponent);
}
