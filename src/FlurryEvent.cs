// Analytics ids (FlurryData rows) logged by the workshop screen.
public enum FlurryEvent
{
	WorkshopSpeedupSingle10 = 911,
	WorkshopSpeedupSingle25 = 912,
	OpenWorkShopRoot = 916,
	WorkshopSpeedupSingle = 919,
}
