//Gem colours. The numbers are the ones the level tables and Gem.ConvertCharColorToNumber give
//(R0 B1 G2 Y3 O4 P5 W6 L7): the first six are the playable colours (Sprites[colour + 6*type]),
//White and Black are colourless gems that never match.
public enum GemColorEnum
{
	Red = 0,
	Blue = 1,
	Green = 2,
	Yellow = 3,
	Brown = 4,
	Purple = 5,
	White = 6,
	Black = 7
}
