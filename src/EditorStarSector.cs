using UnityEngine;

// Скрипт содержит логику работы редактора карт
    [ExecuteInEditMode]
    public class EditorStarSector : MonoBehaviour
    {
        // Идентификатор сектора
        public int Id;

        // Событие сектора
        public string Event;

        // Статус точки
        public PointStatus Status;

        //Спрятано
        public bool IsHidden;
        /// <summary>
        /// Saved and loaded alongside Status by MapLoader.
        /// </summary>
        public PointType TypeStatus;
        private SpriteRenderer _renderer;

        //Установка спрайта для точки
        public void SetColor(Sprite sprite)
        {
            // Needs a SpriteRenderer on the same object, or setting the sprite throws.
            _renderer = GetComponent<SpriteRenderer>();
            _renderer.sprite = sprite;
        }
    }
