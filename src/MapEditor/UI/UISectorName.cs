using UnityEngine.UI;
using UnityEngine;

namespace MapEditor.UI
{
    // Скрипт содержит логику работы имен точек на карте
    [ExecuteInEditMode]
    public class UISectorName : MonoBehaviour
    {
        // Точка для установки имени
        private EditorStarSector _sector;

        // Переменная содержащаяя текст имени
        [SerializeField] private Text _text;

        public void Init(EditorStarSector sector)
        {
            _sector = sector;
            _text.text = "Sector_" + sector.Id;
        }

        /// <summary>
        /// Follows its sector each frame in screen space, offset up and right. Needs a camera
        /// tagged MainCamera.
        /// </summary>
        private void Update()
        {
            // A destroyed sector compares equal to null, so the label then stops following it.
            if (_sector != null)
            {
                transform.position = Camera.main.WorldToScreenPoint(
                    _sector.transform.position + new Vector3(0.25f, 0.5f, 0));
                // Refreshed every frame, so Id edits show without calling Init again.
                _text.text = "Sector_" + _sector.Id;
            }
        }
    }
}
