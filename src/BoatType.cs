/*
 * Every boat: the small ones, LAST_SMALL as the divider, then the large ones. BoatTypeHelper tells
 * the classes apart by their place around LAST_SMALL.
 */
public enum BoatType {
	BasicSailBoat,
	BathtubBoat,
	ShoeBoat,
	HotdogBoat,
	BananaBoat,
	PaperBoat,
	LAST_SMALL,
	LargeSailBoat,
	GuitarBoat,
	SofaBoat,
	LargeHotdogBoat,
}
