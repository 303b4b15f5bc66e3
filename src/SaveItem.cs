/*
 * Shows one saved game as a row of date, time and sector number, and loads it once the player
 * confirms. Loading wipes PlayerPrefs except the resolution index and market, then writes the
 * save's generator values and market. It then hands the block to SaveController and loads the
 * GeneralMap scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

using TMPro;

public class SaveItem : MonoBehaviour {

    [SerializeField] private Text _date;
    [SerializeField] private Text _time;
    [SerializeField] private Text _sectorNumber;
    [SerializeField] private Button _btn;

    SaveBlock _block;

    public void Init(SaveBlock item) {
        _block = item;

        _date.text = _block.Date;
        _time.text = _block.Time;
        // Sectors count from 0 in the save, so sector 0 shows as "1".
        _sectorNumber.text = (_block.SectorNumber + 1).ToString();

        _btn.onClick.AddListener(() => {
            AreYouSurePanel.Instance.Show(() => {
                Load();
            });
        });
    }

    public void Load() {
        RewardsController.Instance.SurrenderedShips.Clear();

        // Both values are read before DeleteAll so they survive it; the resolution index falls
        // back to 0.
        int resolutionNumber = 0;

        if (PlayerPrefs.HasKey("CurrentResolutionIndex")) {
            resolutionNumber = PlayerPrefs.GetInt("CurrentResolutionIndex");
        }

        string market = string.Empty;
        if (PlayerPrefs.HasKey("market")) {
            market = PlayerPrefs.GetString("market");
        }
        PlayerPrefs.DeleteAll();

        if (!string.IsNullOrEmpty(market)) {
            PlayerPrefs.SetString("market", market);
        }
        PlayerPrefs.SetInt("CurrentResolutionIndex", resolutionNumber);

        PlayerPrefs.SetInt("0", _block.Generator_0);
        PlayerPrefs.SetInt("1", _block.Generator_1);
        PlayerPrefs.SetInt("2", _block.Generator_2);
        PlayerPrefs.SetInt("3", _block.Generator_3);

        SaveController._lastSaveLoaded = _block;

        Time.timeScale = 1;

        // A market named in the save replaces the one kept above.
        if (!string.IsNullOrEmpty(_block.MarketName)) {
            PlayerPrefs.SetString("market", _block.MarketName);
        }
        if (!string.IsNullOrEmpty(_block.Quest)) {
        }

        GlobalEventsController.StartEvent(GlobalEventType.ExitMainMenu);
        SceneManager.LoadScene("GeneralMap");
        // LoadScene finishes on the next frame, so this line and the ones below still run before
        // the map scene starts.
        StarMapGenerator.SetSectorNumber(-1);

        if (MusicObjectMixer.Instance != null) {
            MusicObjectMixer.Instance.EnableSound();
        }
    }
}
