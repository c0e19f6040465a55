using UnityEngine;

public class TeleportController : MonoBehaviour
{
    TeleStation[] stations;
    // Start is called before the first frame update
    void Start()
    {
        this.stations = new TeleStation[this.transform.childCount];
        for(int i = 0; i < this.transform.childCount; i++)
        {
            this.stations[i] = this.transform.GetChild(i).gameObject.
            AddComponent<TeleStation>();
        }
    }
}
