// The tests of a DinoFilter; the default (0) is inZoo: the dinos that can go to battle.
public enum DinoFilterType
{
	inZoo,
	notInZoo,
	fullHP,
	notLocked,
}
