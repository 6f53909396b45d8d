/*
 * The colours HighlightAttribute can mark an Inspector field with.
 */
public enum HighlightColor {
	Yellow,
}
