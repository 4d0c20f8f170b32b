/*
 * Gem stores one board piece's color and type and gives the rest of the game a shared vocabulary
 * for it. Static parsers turn single-character level codes into GemTypeEnum, CollectTypeEnum and
 * color numbers, and ConvertToChar writes types back as codes. Classification predicates group
 * types by what the board may do with them: drop, move, destroy, infect or upgrade. The ==
 * operator decides which gems count as a color match: only gems whose type and color are both
 * matchable and whose colors are equal.
 */
using UnityEngine;

/// <summary>
/// Lets Unity serialize the public gemColor and gemType fields, so Gem values can be stored and
/// edited as part of components.
/// </summary>
[System.Serializable]

public class Gem
{
	
	//Public variables
	public GemColorEnum gemColor;		//V boji
	public GemTypeEnum gemType;		//Tipe
	
	//Blank constructor
	public Gem(){
		
	}
	
	//Constructor with color
	public Gem(int gemColor){
		
		// The int is cast with no range check, so callers must pass a valid GemColorEnum value;
		// any other number becomes an unnamed enum value.
		this.gemColor = (GemColorEnum)gemColor;
		gemType = GemTypeEnum.Regular;
		
	}
	
	//Constructor with color and type
	public Gem(int gemColor, int type){
		
		this.gemColor = (GemColorEnum)gemColor;
		gemType = (GemTypeEnum)type;
		
	}
	//Constructor with color and type
	public Gem(int gemColor, string type){
		
		this.gemColor = (GemColorEnum)gemColor;
		// The type code is parsed by ReverseFromToChar, so an unknown code yields a Regular gem
		// rather than an error.
		gemType = Gem.ReverseFromToChar(type);
		
	}
	
	//Constructor with color and type
	public Gem(GemColorEnum color, GemTypeEnum type){
		
		gemColor = color;
		gemType = type;
		
	}
	
	
	//Copy constructor
	public Gem(Gem gem){
		// Copies both fields, so the new Gem can be changed without touching the source; a null
		// source throws when its fields are read.
		gemType = gem.gemType;
		gemColor = gem.gemColor;
	}
	
	//Reverse methods for converting from char type to enum type
	public static GemTypeEnum ReverseFromToChar(string type)
	{
		// Not a strict inverse of ConvertToChar: "4" through "9" all collapse to Jumper, which is
		// written back as "J", so the digit is lost. Any code not listed, including null, becomes
		// Regular.
		switch(type)
		{
		case "R":
			return GemTypeEnum.Regular;
		case "V":
			return GemTypeEnum.SpecialVertical;
		case "H":
			return GemTypeEnum.SpecialHorizontal;
		case "B":
			return GemTypeEnum.Bomb;
		case "F":
			return GemTypeEnum.Frozen;
		case "S":
			return GemTypeEnum.SpecialSuper;
		case "C":
			return GemTypeEnum.Contagious;
		case "1":
			return GemTypeEnum.Stone;
		case "2":
			return GemTypeEnum.Stone2;
		case "3":
			return GemTypeEnum.Stone3;
		case "M":
			return GemTypeEnum.DeadMoveThrough;
		case "D":
			return GemTypeEnum.Dead;
		case "A":
			return GemTypeEnum.DropDown;
		case "Y":
			return GemTypeEnum.MagicBreaker;
		case "N":
			return GemTypeEnum.None;
		case "K":
			return GemTypeEnum.KillerBomb;
		case "U":
			return GemTypeEnum.FrozenKillerBomb;
		case "O":
			return GemTypeEnum.Rocket;
		case "L":
			return GemTypeEnum.Chameleon;
		case "&":
			return GemTypeEnum.ResourcesDrop;
		case "*":
			return GemTypeEnum.Key;
		case "@":
			return GemTypeEnum.SaveThings;
		case "+":
			return GemTypeEnum.MedKit;
		case "J":
			return GemTypeEnum.Jumper;
        case "4":
            return GemTypeEnum.Jumper;
        case "5":
            return GemTypeEnum.Jumper;
        case "6":
            return GemTypeEnum.Jumper;
        case "7":
            return GemTypeEnum.Jumper;
        case "8":
            return GemTypeEnum.Jumper;
        case "9":
            return GemTypeEnum.Jumper;
		default:
			return GemTypeEnum.Regular;
		}
	}
	
	//Parser methods for converting from char type to enum type
	public static CollectTypeEnum ReverseTypeFromToChar(string type)
	{
		// "A" and every unknown code both give All, and no code here yields Rocket, although
		// VratiTipBoje has a color for it.
		switch(type)
		{
			case "A":
				return CollectTypeEnum.All;
			case "Q":
				return CollectTypeEnum.SpecialVerticalOrSpecialHorizontal;
			case "H":
				return CollectTypeEnum.SpecialHorizontal;
			case "V":
				return CollectTypeEnum.SpecialVertical;
			case "S":
				return CollectTypeEnum.SpecialSuper;
			case "B":
				return CollectTypeEnum.Bomb;
			case "T":
				return CollectTypeEnum.Stone;
			default:
				return CollectTypeEnum.All;
		}
	}
	
	/// <summary>
	/// Any character not listed returns 0, the same number as 'R', so a typo in level data silently
	/// produces that color.
	/// </summary>
	public static int ConvertCharColorToNumber(char type)
	{
		switch(type)
		{
			case 'R':
				return 0;
			case 'B':
				return 1;
			case 'G':
				return 2;
			case 'Y':
				return 3;
			case 'O':
				return 4;
			case 'P':
				return 5;
			case 'W':
				return 6;
			case 'L':
				return 7;
			default:
				return 0;
			
		}
	}

	/// <summary>
	/// Enum values with no case here are written as "N", the code that ReverseFromToChar reads back
	/// as None.
	/// </summary>
	public static string ConvertToChar(GemTypeEnum type){
		switch(type){
		
		case GemTypeEnum.Regular:
			return "R";
		case GemTypeEnum.SpecialVertical:
			return "V";
		case GemTypeEnum.SpecialHorizontal:
			return "H";
		case GemTypeEnum.Bomb:
			return "B";
		case GemTypeEnum.Frozen:
			return "F";
		case GemTypeEnum.SpecialSuper:
			return "S";
		case GemTypeEnum.Contagious:
			return "C";
		case GemTypeEnum.Stone:
			return "1";
		case GemTypeEnum.Stone2:
			return "2";
		case GemTypeEnum.Stone3:
			return "3";
		case GemTypeEnum.DeadMoveThrough:
			return "M";
		case GemTypeEnum.Dead:
			return "D";
		case GemTypeEnum.DropDown:
			return "A";
		case GemTypeEnum.MagicBreaker:
			return "Y";
		case GemTypeEnum.None:
			return "N";
		case GemTypeEnum.KillerBomb:
			return "K";
		case GemTypeEnum.FrozenKillerBomb:
			return "U";
		case GemTypeEnum.Rocket:
			return "O";
		case GemTypeEnum.Chameleon:
			return "L";
		case GemTypeEnum.ResourcesDrop:
			return "&";
		case GemTypeEnum.Key:
			return "*";
		case GemTypeEnum.SaveThings:
			return "@";
		case GemTypeEnum.MedKit:
			return "+";
        case GemTypeEnum.Jumper:
			return "J";
		default:
			return "N";
		
		}
	}
	
	public GemTypeEnum GemType{
		get{
			return gemType;
		}
		set{
			gemType = value;
		}
	}
	
	public GemColorEnum GemColor{
		get{
			return gemColor;
		}
		set{
			gemColor = value;
		}
	}
	

	/// <summary>
	/// Index positions follow the order of System.Enum.GetValues, and Unity's int Random.Range
	/// excludes its upper bound, so every declared value can be chosen.
	/// </summary>
	public static T RandomEnum<T>() 
	{
		//Length of enums
		var v = System.Enum.GetValues(typeof(T));
		//Random enum
		return (T)v.GetValue(Random.Range(0,v.Length));
	}

	public static T RandomEnum<T>(int minRange,int maxRange) 
	{
		//Length of enums
		var v = System.Enum.GetValues(typeof(T));		
		// Clamps the bounds to the valid index range. For an enum with 8 values, RandomEnum(2, 10)
		// gives maxIndex 8 and so picks an index from 2 to 7.
		int minIndex = (minRange < 0) ? 0 : minRange;		
		int maxIndex = (maxRange > v.Length) ? v.Length : maxRange;
		//Random enum
		return (T)v.GetValue(Random.Range(minIndex,maxIndex));
	}
		
	//Getting color values
	public Color VratiBoju(){
		
		// Uses one palette for this gem's own color. White and Black both return Color.red, and
		// any other value returns Color.white.
		switch(gemColor){
		case GemColorEnum.Red:
			return new Color(0.85f,0.23f,0.23f);
		case GemColorEnum.Blue:
			return new Color(0.32f,0.68f,0.94f);
		case GemColorEnum.Green:
			return new Color(0.57f,0.89f,0.32f);
		case GemColorEnum.Yellow:
			return new Color(0.99f,0.88f,0.26f);
		case GemColorEnum.Brown:
			return new Color(0.8f,0.7f,0.37f);
		case GemColorEnum.Purple:
			return new Color(0.76f,0.38f,0.93f);
		case GemColorEnum.White:
			return Color.red;
		case GemColorEnum.Black:
			return Color.red;
		default:
			return Color.white;
		}
		
	}

	//Getting color values
	public static Color VratiBoju(GemColorEnum enumColor){
		// Uses a darker palette than the instance overload for the same enum values, with the same
		// Color.red and Color.white fallbacks.
		switch(enumColor){

		case GemColorEnum.Red:
			return new Color(0.67058f,0.1843f,0.0862f);
		case GemColorEnum.Blue:
			return new Color(0.2784314f,0.549019f,0.72549f);
		case GemColorEnum.Green:
			return new Color(0.419607f,0.67058f,0.15686f);
		case GemColorEnum.Yellow:
			return new Color(0.99607f,0.88627f,0.364705f);
		case GemColorEnum.Brown:
			return new Color(0.4f,0.19215f,0f);
		case GemColorEnum.Purple:
			return new Color(0.54117f,0.2352f,0.8235f);
		case GemColorEnum.White:
			return Color.red;
		case GemColorEnum.Black:
			return Color.red;
		default:
			return Color.white;
		}

	}

	//Getting color values
	public static Color VratiTipBoje(CollectTypeEnum enumType){
		// Horizontal and vertical specials share one color. All,
		// SpecialVerticalOrSpecialHorizontal and other unlisted values fall back to Color.white.
		switch(enumType){

		case CollectTypeEnum.SpecialHorizontal:
			return new Color(0.38039216f,0.16862746f,0.6313726f);
		case CollectTypeEnum.SpecialVertical:
			return new Color(0.38039216f,0.16862746f,0.6313726f);
		case CollectTypeEnum.Bomb:
			return new Color(1f,0.95686275f,0.3764706f);
		case CollectTypeEnum.SpecialSuper:
			return new Color(0.20784314f,0.10980392f,0.32941177f);
		case CollectTypeEnum.Rocket:
			return Color.cyan;
		case CollectTypeEnum.Stone:
			return new Color(0.43529412f,0.3137255f,0.1882353f);
		default:
			return Color.white;
		}
		
	}

	//Setting random values for the Gem
	public void SetValue(){
		// The type is drawn from the whole enum, so this can produce blocking types such as Stone,
		// Dead or None, not just playable gems.
		gemColor = RandomEnum<GemColorEnum>();
		gemType = RandomEnum<GemTypeEnum>();
	}
	
	//Setting color for Gem, type is regular
	public void SetValue(int gemColor){
		// Also resets the type to Regular, so an existing special or blocker is overwritten.
		this.gemColor = (GemColorEnum)gemColor;
		gemType = GemTypeEnum.Regular;
	}
	
	//Setting values for Gem
	public void SetValue(int gemColor, GemTypeEnum gemType){
		this.gemColor = (GemColorEnum)gemColor;
		this.gemType = gemType;
	}
	
	//Method for type of gem that can be picked up by a contagious gem
	public bool CanBeContagious(){
		// Contagious gems can spread only onto colored, movable pieces: Regular, Chameleon, the
		// three minor specials and SpecialSuper.
		if(gemType==GemTypeEnum.Chameleon||gemType==GemTypeEnum.Regular||gemType==GemTypeEnum.SpecialVertical||gemType==GemTypeEnum.SpecialHorizontal
		   ||gemType==GemTypeEnum.Bomb||gemType==GemTypeEnum.SpecialSuper)
			return true;
		
		return false;
	}
	
	//Method for type that can be turned into a special gem
	public bool CanBeTurnedIntoSpecial(){
		// Only plain Regular and Chameleon gems can be upgraded, so an existing special is never
		// replaced by a new one.
		if(gemType==GemTypeEnum.Regular||gemType==GemTypeEnum.Chameleon)
		{
			return true;
		}
		
		return false;
	}
	
	//Method for type of gem that can be dropped from the top
	public bool CanDrop(){
		// The three stone levels and Dead stay where they are; every other type, including None
		// and Frozen, is allowed to fall.
		if(gemType==GemTypeEnum.Stone||gemType==GemTypeEnum.Stone2||gemType==GemTypeEnum.Stone3||gemType==GemTypeEnum.Dead)
			return false;
		return true;
	}
	
	public bool CanBeDestroyed(){
		// DropDown is excluded here but allowed by CanBeMoved, so it can be swapped but not
		// cleared by matches.
		if(gemType==GemTypeEnum.Dead||gemType==GemTypeEnum.DeadMoveThrough||gemType==GemTypeEnum.Frozen||gemType==GemTypeEnum.FrozenKillerBomb ||gemType==GemTypeEnum.DropDown)
		   return false;
		return true;
	}
	
	public bool CanBeMoved(){
		// Frozen, Stone, Dead, Contagious, SaveThings and None are not in this list, so swaps
		// involving them are refused.
		if(gemType==GemTypeEnum.Jumper || gemType==GemTypeEnum.MedKit || gemType==GemTypeEnum.Key || gemType==GemTypeEnum.ResourcesDrop || gemType==GemTypeEnum.Chameleon||gemType==GemTypeEnum.KillerBomb||gemType==GemTypeEnum.Regular||gemType==GemTypeEnum.Rocket||gemType==GemTypeEnum.SpecialSuper||gemType==GemTypeEnum.MagicBreaker||gemType==GemTypeEnum.SpecialHorizontal||gemType==GemTypeEnum.SpecialVertical||gemType==GemTypeEnum.Bomb||gemType==GemTypeEnum.DropDown)
			return true;
		return false;
	}
	
	public bool IsStone(){
		// Checks only the three stone levels; IsLikeStone also counts Dead, Contagious and
		// SaveThings.
		if(gemType==GemTypeEnum.Stone||gemType==GemTypeEnum.Stone2||gemType==GemTypeEnum.Stone3)
			return true;
		return false;
	}
	
	public bool HasColor(){
		// Frozen and FrozenKillerBomb count as colored even though CanBeMoved rejects them, so
		// their color still shows while they cannot be swapped.
		if(gemType==GemTypeEnum.Regular||gemType==GemTypeEnum.KillerBomb||gemType==GemTypeEnum.SpecialHorizontal||gemType==GemTypeEnum.SpecialVertical||gemType==GemTypeEnum.Frozen
		   ||gemType==GemTypeEnum.FrozenKillerBomb||gemType==GemTypeEnum.Bomb||gemType==GemTypeEnum.Rocket||GemType==GemTypeEnum.Chameleon) 
			return true;
		return false;
	}
	
	public bool IsLikeStone()
	{
		// Groups the types that behave as fixed obstacles, a wider set than IsStone.
		if(gemType == GemTypeEnum.Stone || gemType==GemTypeEnum.Stone2 || gemType==GemTypeEnum.Stone3 || gemType==GemTypeEnum.Dead || gemType==GemTypeEnum.Contagious || gemType == GemTypeEnum.SaveThings)
			return true;
		return false;
	}
	
	//Method for checking if gem is special - bomb,planes,matchFour
	public bool IsSpecialMinor(){
		
		// Covers only the match-four and bomb specials; SpecialSuper is tested separately by
		// IsSpecial.
		if(gemType==GemTypeEnum.SpecialHorizontal||gemType==GemTypeEnum.SpecialVertical||gemType==GemTypeEnum.Bomb)
			return true;
		
		return false;
	}
	
	//Method for checking if gem is special - matchFive
	public bool IsSpecial(){
		
		if(gemType==GemTypeEnum.SpecialSuper)
			return true;
		
		return false;
	}
	
	
	public bool IsDead(){
		// Dead and DeadMoveThrough are the only types reported as dead.
		if(gemType==GemTypeEnum.Dead || gemType==GemTypeEnum.DeadMoveThrough)
			return true;
		return false;
	}
	
	//Returns color and type as text
	public override string ToString ()
	{
		return "Boja Gema: "+gemColor.ToString()+"\nTip Gema: "+gemType.ToString();
	}
	
	//Method which is needed when comparing two Gems
	public override bool Equals (object obj)
	{
		// Delegates to the == operator, so Equals follows the same match rules; obj must be a Gem
		// or null for the cast to succeed.
		return this == (Gem)obj;
	}
	
	public override int GetHashCode ()
	{
		return base.GetHashCode ();
	}
	
	//Operator '==' - compares two Gems
	public static bool operator == (Gem gem1,Gem gem2)
	{
		// Two null references are equal, and a null compared with a Gem is not.
		if(ReferenceEquals(gem1, null) || ReferenceEquals(gem2, null))
			return ReferenceEquals(gem1, gem2);
		// Blocker and pickup types never match anything. A Stone gem is not even equal to itself
		// under ==.
		if(gem1.gemType==GemTypeEnum.DeadMoveThrough||gem1.gemType==GemTypeEnum.Dead||gem1.gemType==GemTypeEnum.Contagious || gem1.gemType==GemTypeEnum.Stone||gem1.gemType==GemTypeEnum.Stone2 || gem1.gemType==GemTypeEnum.Stone3||gem1.gemType==GemTypeEnum.MagicBreaker||gem1.gemType==GemTypeEnum.ResourcesDrop||gem1.gemType==GemTypeEnum.Key||gem1.gemType==GemTypeEnum.MedKit||gem1.gemType==GemTypeEnum.SaveThings || gem1.gemType==GemTypeEnum.Jumper)
			return false;
		if(gem2.gemType==GemTypeEnum.DeadMoveThrough||gem2.gemType==GemTypeEnum.Dead || gem2.gemType==GemTypeEnum.Contagious || gem2.gemType==GemTypeEnum.Stone||gem2.gemType==GemTypeEnum.Stone2 || gem2.gemType==GemTypeEnum.Stone3||gem2.gemType==GemTypeEnum.MagicBreaker||gem2.gemType==GemTypeEnum.ResourcesDrop||gem2.gemType==GemTypeEnum.Key||gem2.gemType==GemTypeEnum.MedKit||gem2.gemType==GemTypeEnum.SaveThings|| gem2.gemType==GemTypeEnum.Jumper)
			return false;
		// Black and White gems never match, even against a gem of the same color.
		if(gem1.GemColor==GemColorEnum.Black || gem2.GemColor==GemColorEnum.Black)
			return false;
		if(gem1.GemColor==GemColorEnum.White || gem2.GemColor==GemColorEnum.White)
			return false;	
		// Among matchable types only color decides equality: a red Regular gem and a red Bomb
		// compare equal.
		if(gem1.gemColor==gem2.gemColor)
		{ 
			return true;
		}else{
			return false;
		}
	}
	
	//Operator '!=' - compares two Gems
	public static bool operator != (Gem gem1, Gem gem2)
	{	
		
		// Negates ==, so every rule that blocks a match also makes two gems unequal here.
		return !(gem1 == gem2);
	}
	
	
}
