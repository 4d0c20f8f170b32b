//Resources a business building asks for; the names are ResourcesManager's resource names
//(ResourceNumber / ReduceResourceByNumber take them as text), in the order of MapSceneScript.gateCurrency.
public enum ResourcesType
{
	Bread,
	Stone,
	Fish,
	Scroll,
	Wood,
	Iron,
	Crystal,
	Potion,
	Orb,
	Skull
}
