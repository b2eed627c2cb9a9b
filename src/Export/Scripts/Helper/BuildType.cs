public enum BuildTypes {
	StandartEdition,
	CollectEdition
}
