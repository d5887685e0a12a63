public static class Common
{
	// The free coins a rewarded video gives by default.
	public const float cFreeCoinsVideo = 300f;
}
