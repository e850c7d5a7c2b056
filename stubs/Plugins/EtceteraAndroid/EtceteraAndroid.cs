// Stand-in for the Prime31 Etcetera Android plug-in (EtceteraAndroid): there is no Play Store here, so the review requests open nothing.
public static class EtceteraAndroid
{
	public static void openReviewPageInPlayStore(bool useFallbackIfNoPlayStore)
	{
	}

	public static void askForReviewNow(string title, string message, bool useFallbackIfNoPlayStore)
	{
	}
}
