// Stand-in for UIToolkit (the open-source sprite UI kit for Unity): the text alignment modes. Horizontal modes
// place each line within the text's block (the block starts at the instance's position); vertical modes place
// the block against the position: Top hangs below it, Middle is centred on it.
public enum UITextAlignMode
{
	Left,
	Center,
	MiddleLeft
}

public enum UITextVerticalAlignMode
{
	Top,
	Middle
}
