public enum Achievements
{
	Good_Start,
	Bronze_Start, Bronze_100, Silver_Start, Silver_100, Gold_Start, Gold_100, Diamond_Start, Diamond_100,
	Pro, Master, Saviour, Halfway, Full_House, Birds, Rocket_Man, Helicopter, Triple_Rescue, Grand_Rescue,
	Fires_1k, Fires_10k, Fires_100k
}
