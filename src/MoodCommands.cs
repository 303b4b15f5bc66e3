/*
 * Runs the commands packed into a dialog node's mood string and picks the next dialog node.
 * ExecuteMoodCommands splits the string on '#' and hands each command word and its first argument
 * to executeCommand. That call changes save data, ships, UI or the scene, and the texts it returns
 * are joined into one reward popup on the quest canvas. checkRandomNodes then scans the same
 * string for a weighted randomNode choice and returns the chosen node or the current one.
 * CheckBreakNode separately tells whether a node ends the dialog, and the reward, ship damage and
 * game-over helpers are reached only through executeCommand.
 */
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MoodCommands : MonoBehaviour {

	/// <summary>
	/// Raised with the achievement name after a newly opened achievement; it is not raised when the
	/// name was already in the collection.
	/// </summary>
	public static System.Action<string> OnAchievementDone;

   static Dictionary<string, int> jg;

	/// <summary>
	/// Every path ends in checkRandomNodes, so the returned node id is decided there even when no
	/// command runs, and commands run in the order written. Example: '#money 50#glory 3' splits
	/// into '', 'money 50' and 'glory 3'; the empty lead segment is skipped and the two returned
	/// texts form the popup.
	/// </summary>
	public static int ExecuteMoodCommands(string mood, int currentNode)
	{
		if(string.IsNullOrEmpty(mood))
		{ 
			return checkRandomNodes(mood, currentNode);
		}
		
		string[] commands = mood.Split(new[]{'#'});

		// A mood with no '#' gives a single segment, so no command is executed.
		if(string.IsNullOrEmpty(mood) || commands.Length < 2)
		{ 
			return checkRandomNodes(mood, currentNode);
		}
		
		List<string> result = new List<string>();
        
		foreach (var item in commands)
		{
			if(string.IsNullOrEmpty(item))
			{
				continue;
			}

			// Only the first word after the command is passed on as data; further words, such as
			// extra randomNode entries, are read by checkRandomNodes instead.
			string[] parts = item.Split(new[]{' '});
			string command = parts[0];
			string data = string.Empty;
			
			if (parts.Length > 1)
			{
				data = parts[1];
			}
			var res = executeCommand(command, data);
			result.Add(res);
		}

		// Without a quest canvas the executed commands have still taken effect; only the popup is
		// dropped.
		if(result.Count ==0 || !QuestCanvas.Instance)
		{ 
			return checkRandomNodes(mood, currentNode);
		}
		
		// Commands that return empty text add nothing, and each kept text starts a new line, so
		// the popup begins with a line break.
		string totalPopUp = string.Empty;
		foreach (var text in result)
		{
			if (string.IsNullOrEmpty(text))
				continue;
			totalPopUp += "\n" + text;
		}
		QuestCanvas.Instance.AddRewardText(totalPopUp);


		return checkRandomNodes(mood, currentNode);
	}

	/// <summary>
	/// A node ends the dialog when it has no outgoing links, or when the first space-separated word
	/// of its mood is one of the five listed commands. That check needs at least one more word, so
	/// '#exit' alone returns false while '#exit now' returns true.
	/// </summary>
	public static bool CheckBreakNode(GameQuests.DialogNodes currentNode)
	{
		// Если ноды заканчиваются
		if(currentNode.OutgoingLinks.Length == 0)
		{
			return true;
		}
		
		if(string.IsNullOrEmpty(currentNode.Fields.Mood))
		{
			return false;
		}
		
		// Разбираем команды и выполняем их
		string[] commands = currentNode.Fields.Mood.Split(new[]{' '});

		if (commands.Length < 2)
			return false;

		if (commands[0] == "#exit" || commands[0] == "#close" ||   commands[0] == "#loadTutorial" || commands[0] == "#battle" || commands [0] == "#suspend")
			return true;

		return false;
		
	}
      
	/// <summary>
	/// Applies one command and returns its popup line, or an empty string when the command shows
	/// nothing; unknown commands are only printed. Numbers parsed with int.TryParse fall back to 0
	/// when the data is not a number.
	/// </summary>
	static string executeCommand(string command, string data)
	{
		switch (command)
		{
			case "achievement":
				// An achievement already listed in the collection is neither opened again nor
				// reported.
				foreach (string achievement in SaveController.Instance.collection._achievemntsNames)
				{
					if (achievement == data)
						return string.Empty;
				}

				SaveController.Instance.OpenAchievement(data);

				if (OnAchievementDone != null)
				{
					OnAchievementDone(data);
				}

				return string.Empty;
			
			case "loadimage":
				QuestCanvas.Instance.SetAvatar(data);
				return string.Empty;
			
			case "exit":
				int inventoryCount = Profile.SaveGameData.PlayerInventory.Cargo.Count;

				if (QuestCanvas.Instance)
				{
					QuestCanvas.Instance.ExitQuest();
				}
				// The game is saved after leaving the quest, whether or not a quest canvas exists.
				SaveController.Instance.SaveGame(SaveType.w1);
				return string.Empty;
			
			
			// randomNode has no effect here; the node choice is made by checkRandomNodes after all
			// commands have run.
			case "randomNode":
				return  string.Empty;
			
			case "loadvideo":
				VideoController.Instance.PlayVideo(data);
				return string.Empty;
			
			case "endgamewithvideo":
				if (EndGameCanvas.Instance != null)
					EndGameCanvas.Instance.gameObject.SetActive(true);
				if (QuestCanvas.Instance != null)
					QuestCanvas.Instance.gameObject.SetActive(false);

				VideoController.Instance.PlayEndVideo(data);

				return  string.Empty;
			
			
			case "close":
				if (QuestCanvas.Instance)
					QuestCanvas.Instance.CloseQuestWindow();
				return  string.Empty;
			
			case "battle":
				MapBuilder.LoadMap(data);

				return string.Empty;
			
			case "loadTutorial":

				// Two events are queued: loading the tutorial canvas when the battle starts and
				// loading the GeneralMap scene when it ends. They are added and saved before the
				// tutorial map is loaded.
				GlobalEvent loadTutorialGlobalEventBattle = new GlobalEvent(GlobalEventType.StartBattle, GlobalEventKey.LoadResource, "Tutorial/TutorialCanvas", 0);
				GlobalEvent loadTutorialGlobalEvent = new GlobalEvent(GlobalEventType.ExitBattle, GlobalEventKey.LoadScene, "GeneralMap", 0);

				Profile.SaveGameData.GlobalEventsData.Add (loadTutorialGlobalEventBattle);
				Profile.SaveGameData.GlobalEventsData.Add (loadTutorialGlobalEvent);
				Profile.SaveGame(false);
				MapBuilder.LoadMap("BattleMap_Sector1_Tutorial");
				return string.Empty;

			case "disableTutorial":
				Profile.PlayerSettings.isDisableTutorial = true;
				Profile.SavePlayer();
				return  string.Empty;
			
			case "suspend":
				QuestCanvas.Instance.SuspendQuest(data);
				return  string.Empty;
			
			case "continue":
				// A new quest canvas is created from Resources and resumes the named quest at the
				// node id Profile returns for that suspended quest.
				var quest = Instantiate(Resources.Load("Quests/QuestCanvas")) as GameObject;
				var questCanvas = quest.GetComponent<QuestCanvas>();
				int questNodeId = Profile.GetSuspendedQuestId(data);
				questCanvas.StartQuest(data, questNodeId);
				return string.Empty;
			
			case "money":
				int _money = 0;
				// Data that is not a number adds 0, and the popup then shows 0.
				int.TryParse(data, out _money);
				Profile.SaveGameData.PlayerMoney += _money;
				return buildMoodText(LocalizationManager.GetString("#money"), _money);
			
			case "moneyleveled":
				int _moneyLevel = 0;
				int.TryParse(data, out _moneyLevel);
				Profile.SaveGameData.PlayerMoney += _moneyLevel;
				
				return string.Empty;
			
			case "hpall":
				int _hpall = 0;
				int.TryParse(data, out _hpall);

				// A zero or unparsable amount changes nothing and shows no text; positive values
				// heal, negative values damage, and the sign picks the header.
				if (_hpall == 0)
					return string.Empty;

				damageShips(_hpall, 0, false);
				if (_hpall < 0)
					return buildMoodText(LocalizationManager.GetString("#mood_hpallminus"), _hpall);

				return buildMoodText(LocalizationManager.GetString("#mood_hpallplus"), _hpall);

			case "hprandom":
				_hpall = 0;
				int.TryParse(data, out _hpall);

				if (_hpall == 0)
					return string.Empty;

				// Same as hpall, but only one randomly picked ship is affected.
				damageShips(_hpall, 0, true);
				if (_hpall < 0)
					return buildMoodText(LocalizationManager.GetString("#mood_hprandomminus"), _hpall);
				
				return buildMoodText(LocalizationManager.GetString("#mood_hprandomplus"), _hpall);
			 
			case "crewall":
				return string.Empty;
			
			case "crewrandom":
				return string.Empty;
			
			case "additem":
				Profile.SaveGameData.PlayerInventory.Cargo.Add(new PlayerInventoryItem(data, 1));
				return buildMoodText(LocalizationManager.GetString("#additem"), LocalizationController.GetLocalizedText(data), true);
			 
			case "addfuel":
				int _addfuel = 0;
				int.TryParse(data, out _addfuel);

				// On the star map the change goes through StarMapController.OnChangeFuel;
				// otherwise it is written straight into the save data.
				if (StarMapController.Instance != null)
				{
					StarMapController.OnChangeFuel(_addfuel);
				}
				else
				{
					Profile.SaveGameData.Fuel += _addfuel;
				}

				return buildMoodText(LocalizationManager.GetString("#fuel"), _addfuel);
			
			case "addship":
				MonoBehaviour.print("Add ship " + data);
				return string.Empty;
			
			case "getRetreatReward":
				return buildMoodText(ParseReward());
						
			case "disableEnemies":
				// Enemies are destroyed only when both the global controller and a battle
				// controller exist.
				if(CreateSingletonGameObject<GlobalGameController>.Instance && BattleController.Instance)
				{
					for(int i=0; i<BattleController.Instance.Enemies.Count; i++)
					{
						Destroy(BattleController.Instance.Enemies[i]);
					}
				}
				return string.Empty;

			case "glory":

				int val = 0;
				int.TryParse(data, out val);
				Profile.SaveGameData.PlayerReputation += val;
				return buildMoodText(LocalizationManager.GetString("#glory"), val);

			default:
				MonoBehaviour.print ("Unsupported mood command " + command);
				return string.Empty;
		}
	}

	/// <summary>
	/// Picks one reward, using Chance as its weight, and applies it through the money, addfuel,
	/// glory and additem commands. Each reward id is added Chance times to a list and one entry is
	/// drawn uniformly. Rewards A with Chance 3 and B with Chance 1 therefore come out 75% and 25%,
	/// and a Chance of 0 or less never wins.
	/// </summary>
	private static string ParseReward()
	{
		List<string> tmpRewardList = new List<string>();
		foreach(var tmpReward in RewardsController.Instance.RewardList.RewardsList)
		{
			for(int i=0; i<tmpReward.Chance; i++)
			{
				tmpRewardList.Add(tmpReward.Id);
			}
		}


		var rewardId = tmpRewardList[UnityEngine.Random.Range(0, tmpRewardList.Count)];

		var reward = RewardsController.Instance.RewardList.RewardsList.FirstOrDefault(x => x.Id == rewardId);
		string result = string.Empty;

		// Each non-zero part runs its command, so its effect is applied here, and its text is
		// appended with ', ', which leaves a trailing separator.
		if(reward.MoneyValue != 0)
		{
			result += executeCommand("money", reward.MoneyValue.ToString()) + ", ";
		}

		if(reward.FuelValue != 0)
		{
			result += executeCommand("addfuel", reward.FuelValue.ToString()) + ", ";
		}

		if(reward.ReputationValue != 0)
		{
			result += executeCommand("glory", reward.ReputationValue.ToString()) + ", ";
		}

		if(reward.ItemsId.Count != 0)
		{
			foreach(var tmpItem in reward.ItemsId)
			{
				if(string.IsNullOrEmpty(tmpItem))
				{
					continue;
				}
				result += executeCommand("additem", tmpItem) + ", ";
			}
		}


		return result;
	}
      
	/// <summary>
	/// Only the first segment whose first word is 'randomNode' and which carries at least two
	/// entries is used, and the text before the first '#' is skipped. Each entry has the form
	/// 'node!chance'. An entry without '!' or with a negative number keeps currentNode, while text
	/// that is not a number parses as 0.
	/// </summary>
	private static int checkRandomNodes(string mood, int currentNode)
	{
		if(string.IsNullOrEmpty(mood))
		{
			return currentNode;
		}
		
		string[] commands = mood.Split(new[]{'#'});
		
		for (int index = 1; index < commands.Length; index++)
		{
			string[] command = commands[index].Split(new[]{' '});
			
			
			if(command.Length < 3 || command[0] != "randomNode")
			{
				continue;
			}

			List<int> nodeList = new List<int>();
			List<int> chanceList = new List<int>();

			for(int i=1; i<command.Length; i++)
			{
				int nodeIndex = -1;
				int nodeChance = -1;
				string[] data = command[i].Split(new[]{'!'});
				
				if(data.Length < 2)
				{
					return currentNode;
				}
				
				int.TryParse(data[0], out nodeIndex);
				int.TryParse(data[1], out nodeChance);
				
				if(nodeIndex < 0 || nodeChance < 0)
				{
					return currentNode;
				}

				nodeList.Add(nodeIndex);
				chanceList.Add(nodeChance);
			}


			// A roll of 0 to 99 walks the cumulative chances of every entry but the last, and the
			// last entry takes whatever is left, so its own chance is never read. Example:
			// 'randomNode 5!30 7!70' gives node 5 for rolls 0 to 29 and node 7 for rolls 30 to 99.
			int random = Random.Range(0, 100);
			int count = 0;

			for(int i=0; i<chanceList.Count-1; i++)
			{
				if(random >= count && random < count+chanceList[i])
				{
					return nodeList[i];
				}
				else
				{
					count += chanceList[i];
				}
			}

			return nodeList[nodeList.Count-1];
		}
		
		return currentNode;
	}

	/// <summary>
	/// Negative numbers are shown in red, zero and positive in yellow; for example, ('Fuel', -5)
	/// gives 'Fuel: &lt;color=red&gt;-5&lt;/color&gt;'.
	/// </summary>
	private static string buildMoodText(string header, int data)
	{
		string color = "red";
		if (data >= 0) color = "yellow";
		return header + ": <color=" + color + ">" + data + "</color>";
	}
	private static string buildMoodText(string header)
	{
		return header;
	}
	/// <summary>
	/// The colour follows the caller's isPositive flag rather than any value.
	/// </summary>
	private static string buildMoodText(string header, string data, bool isPositive)
	{
		string color = "red";
		if (isPositive) color = "yellow";
		return header + ": <color=" + color + ">" + data + "</color>";
	}

	/// <summary>
	/// Positive hpDamage heals and negative hpDamage damages, with SetDamage receiving the negated,
	/// positive amount. In a battle it acts on the live ship objects. Otherwise it changes the HP
	/// stored in the save data, clamped between 0 and each ship's maximum HP.
	/// </summary>
	private static void damageShips(int hpDamage, int crewDamage, bool isRandom)
	{
		// Если мы в бою
		if (BattleController.Instance)
		{
			if (!isRandom)
			{
				foreach (var ship in BattleController.Instance.PlayersShips)
				{
					if (hpDamage > 0)
					{
						ship.Heal(hpDamage, 0, crewDamage);
					}
					else
					{
						ship.SetDamage(hpDamage*-1, 0, crewDamage*-1);
					}
				}
			}
			// Если рандомный урон
			else
			{
				int shipIndex = UnityEngine.Random.Range(0, BattleController.Instance.PlayersShips.Count);
				if (hpDamage > 0)
				{
					BattleController.Instance.PlayersShips[shipIndex].Heal(hpDamage, 0, crewDamage);
				}
				else
				{
					BattleController.Instance.PlayersShips[shipIndex].SetDamage(hpDamage * -1, 0, crewDamage * -1);
				}
			}
		}
		// Если не в бою, то прибавляем в данных сейв
		else
		{
			if (!isRandom)
			{
				int newHp = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipHP + hpDamage;
				newHp = Mathf.Clamp(newHp, 0, Profile.SaveGameData.PlayerShipsData.MotherShip.HP);

				Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipHP = newHp;
				// When the mothership falls to 0 the game is over, and the escort ships and the
				// save are left untouched.
				if(checkDied())
					return;

				// Эсминцы
				for (int i = 0; i < Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP.Count; i++)
				{
					// Escort ships already at 0 HP are skipped, so healing never brings them back.
					if (Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[i] <= 0)
						continue;

					newHp = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[i] + hpDamage;
					newHp = Mathf.Clamp(newHp, 0, Profile.SaveGameData.PlayerShipsData.Ships[i].HP);

					Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[i] = newHp;
				}
				
				Profile.SaveGame();
			}
			// Если рандомный урон
			else
			{
				List<int> aliveShipsIndexes = new List<int>();
				// Position 0 of this list stands for the mothership; the other positions hold the
				// ShipsHP indexes of escorts still alive. Example: ShipsHP [0, 40, 10] gives [0,
				// 1, 2], and drawing position 2 hits escort 2.
				aliveShipsIndexes.Add(0);
				for (int i = 0; i < Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP.Count; i++)
				{
					if (Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[i] > 0)
					{
						aliveShipsIndexes.Add(i);
					}
				}

				// Выбираем один из живых кораблей
				int index = UnityEngine.Random.Range(0, aliveShipsIndexes.Count);

				// Ид главной флагмана
				if (index == 0)
				{
					int newHp = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipHP + hpDamage;
					newHp = Mathf.Clamp(newHp, 0, Profile.SaveGameData.PlayerShipsData.MotherShip.HP);

					Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipHP = newHp;
					checkDied();
					return;
				}
				else
				{ 
					int newHp = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[aliveShipsIndexes[index]] + hpDamage;
					newHp = Mathf.Clamp(newHp, 0, Profile.SaveGameData.PlayerShipsData.Ships[aliveShipsIndexes[index]].HP);

					Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[aliveShipsIndexes[index]] = newHp;
				}
				
				Profile.SaveGame();
			}
		}
	}

	/// <summary>
	/// Triggers game over once the stored mothership HP is 0 or less and returns true so the caller
	/// stops.
	/// </summary>
	private static bool checkDied()
	{
		if(Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipHP <= 0)
		{
			CreateSingletonGameObject<GlobalGameController>.Instance.GameOver();
			return true;
		}
		return false;
	}
}
