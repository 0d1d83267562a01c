public static class AnimatorPropertyKeys {

	public const string Moving = "Moving";
	public const string Fire = "Fire";
}
