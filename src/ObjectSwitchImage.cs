using UnityEngine;

public class ObjectSwitchImage : MonoBehaviour {
    public Sprite type1Sprite;
    public Sprite type2Sprite;

    // Start is called before the first frame update
    void Start() {

    }

    public void type1() {
        GetComponent<UnityEngine.UI.Image>().sprite = type1Sprite;
    }

    public void type2() {
        GetComponent<UnityEngine.UI.Image>().sprite = type2Sprite;
    }
}
