// The swipe and double-tap flags set by ReadControls.
public static class cControls
{
	public static bool right, left, up, down, doubleTap;
}
