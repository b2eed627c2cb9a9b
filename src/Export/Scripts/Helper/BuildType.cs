/// <summary>
/// Edition choice held in one shared static instance, which starts as CollectEdition.
/// </summary>
public enum BuildTypes {
	StandartEdition,
	CollectEdition
}

public class BuildType {
	public static BuildType instance = new BuildType();
	public BuildTypes type = BuildTypes.CollectEdition;
}
