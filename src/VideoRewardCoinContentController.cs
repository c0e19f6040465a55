using UnityEngine;
using UnityEngine.UI;

public class VideoRewardCoinContentController : MonoBehaviour
{
    public Text coin;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void setValue(int number) {
        this.coin.text = (number).ToString();
    }
}
