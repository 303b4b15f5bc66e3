using UnityEngine;

/// <summary>
/// Makes an escort ship on the star map drift slowly around its place (startMarker) while the
/// fleet stands or flies.
/// </summary>
public class ObjectShake : MonoBehaviour
{
    public Vector3 startMarker;
    [SerializeField] private float _radius = 0.05f;
    [SerializeField] private float _speed = 0.1f;

    private Vector3 _endMarker;
    private bool _isStopped;

    private void Start()
    {
        startMarker = transform.position;
        MakeJourney();
    }

    /// <summary>
    /// Picks the next point to drift to around startMarker.
    /// </summary>
    public void MakeJourney()
    {
        _endMarker = startMarker + (Vector3)(Random.insideUnitCircle * _radius);
    }

    public void Stop(bool isStop)
    {
        _isStopped = isStop;
    }

    private void Update()
    {
        if (_isStopped) return;
        transform.position = Vector3.MoveTowards(transform.position, _endMarker, _speed * Time.deltaTime);
        if (transform.position == _endMarker) MakeJourney();
    }
}
