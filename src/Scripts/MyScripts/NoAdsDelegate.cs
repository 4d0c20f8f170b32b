// What to do when an ad network has no ad to show.
public delegate void NoAdsDelegate();
