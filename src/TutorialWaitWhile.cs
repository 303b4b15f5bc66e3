/*
 * Holds a tutorial stage until the player acts, then shows the next-stage button and hides the
 * frame. For the Button target it listens to named UI buttons and moves on at once if none is
 * found. Every other target listens to GameInput game actions and checks the action, the selected
 * player and the clicked object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialWaitWhile : TutorialBaseAction {
	
	private enum Target {
		AnyPlayer,
		Button,
		MovePlayer,
		RotatePlayer,
		AttackEnemy,
		AttackAsteroid,
	}

	[SerializeField] private Target m_target;
	[SerializeField] private string[] m_objects;

    [SerializeField] private GameObject m_NextButton;

    [SerializeField] private GameObject m_Frame;
	public override void StartAction() {
		if (m_target == Target.Button) {
			prepareButton();
		}
		else {
			GameInput.Action_GameAction += nextStageButton;
		}
    }

    /// <summary>
    /// Only non-button targets subscribed in StartAction, so only they unsubscribe here.
    /// </summary>
    void OnDestroy() {
		if (m_target == Target.Button) {
			return;
		}
		GameInput.Action_GameAction -= nextStageButton;
	}

    void enableNextStageButton() {
        m_NextButton.SetActive(true);

        if (m_Frame) {
            m_Frame.SetActive(false);
        }
    }

    /// <summary>
    /// Every case also needs GlobalGameController to exist with a selected player (index 0 or
    /// above). AnyPlayer accepts any action, MovePlayer only RightUp, and RotatePlayer RotateBase
    /// or RotateTo. The attack targets need a Select on an object with EnemyController or
    /// MapObstacle.
    /// </summary>
    void nextStageButton(InputController.InputGameAction act, MapCell_Base cell, GameObject obj, bool isHorizontal) {
        switch (m_target) {
			case Target.AnyPlayer:
				if (CreateSingletonGameObject<GlobalGameController>.Instance != null) {
					if (CreateSingletonGameObject<GlobalGameController>.Instance.CurrentSelectedPlayer >= 0) {
                        enableNextStageButton();
					}
				}
			break;
			case Target.MovePlayer:
				if (act != InputController.InputGameAction.RightUp)
					return;
				if (CreateSingletonGameObject<GlobalGameController>.Instance != null) {
					if (CreateSingletonGameObject<GlobalGameController>.Instance.CurrentSelectedPlayer >= 0) {
                        enableNextStageButton();
					}
				}
			break;
			case Target.RotatePlayer:
				if (act == InputController.InputGameAction.RotateBase || act == InputController.InputGameAction.RotateTo) {
					if (CreateSingletonGameObject<GlobalGameController>.Instance != null) {
						if (CreateSingletonGameObject<GlobalGameController>.Instance.CurrentSelectedPlayer >= 0) {
                            enableNextStageButton();
						}
					}
				}
			break;
			case Target.AttackEnemy:
				if (act != InputController.InputGameAction.Select)
					return;
				if (CreateSingletonGameObject<GlobalGameController>.Instance != null) {
					if (CreateSingletonGameObject<GlobalGameController>.Instance.CurrentSelectedPlayer >= 0) {
						if (!obj || !obj.GetComponent<EnemyController>())
							return;
                        enableNextStageButton();
					}
				}
			break;
			case Target.AttackAsteroid:
				if (act != InputController.InputGameAction.Select)
					return;
				if (CreateSingletonGameObject<GlobalGameController>.Instance != null) {
					if (CreateSingletonGameObject<GlobalGameController>.Instance.CurrentSelectedPlayer >= 0) {
						if (!obj || !obj.GetComponent<MapObstacle>())
							return;
                        enableNextStageButton();
					}
				}
			break;
		}
    }

	void prepareButton() {
		bool workFlag = false;
		if (m_target == Target.Button) {
			foreach (string objName in m_objects) {
				// GameObject.Find returns only active objects, so a hidden button with that name
				// is not found.
				GameObject buttonObject = GameObject.Find(objName);
				if (buttonObject && buttonObject.GetComponent<Button>()) {
                    // The listener is never removed here, so the button keeps calling
                    // enableNextStageButton after this stage.
                    buttonObject.GetComponent<Button>().onClick.AddListener(enableNextStageButton);
					workFlag = true;
				}
			}
		}

        //Если не нашли необходимые кнопки то сразу переключаемся.
		if (!workFlag) {
            TutorialController.Instance.NextStage();
        }
	}


}
