/*
 * Scrolls the main texture offset of this renderer's material at a fixed rate per second. After
 * ScrollResetTime seconds it restarts from the starting offset, and without loopFlag it also
 * deactivates its GameObject.
 */
using UnityEngine;

public class UVScrollSkillPanel : MonoBehaviour
{
    private Vector2 startOffset = new Vector2(0, 0); //初期位置 
    private float CountTime = 0;

    private float MoveX = 0; //X軸移動量
    private float MoveY;

    public float ScrollResetTime; //リセットして元に戻すまでの時間
    private float OneSecPlusAmountX = 6.6f; //1秒間に加算する値X
    private float OneSecPlusAmountY = 0; //1秒間に加算する値Y

    public bool loopFlag;

    private Material _Material;

    void Start()
    {
        // Renderer.material returns a per-renderer material instance, so only this object's
        // texture scrolls.
        _Material = GetComponent<Renderer>().material;
        //初期位置取得
        startOffset = _Material.GetTextureOffset("_MainTex");

        //初期化
        _Material.SetTextureOffset("_MainTex", startOffset);
    }

    void Update()
    {
        CountTime += Time.deltaTime * 1;


        // MoveX and MoveY start at zero until the first reset, not at the start offset. After a
        // reset, the same frame's step is still added: at 6.6 per second and 60 fps that is about
        // 0.11.
        if (CountTime >= ScrollResetTime)
        {
            CountTime = 0;

            MoveX = startOffset.x;
            MoveY = startOffset.y;

            if (!loopFlag)
            {
                gameObject.SetActive(false);
            }
        }

        MoveX += Time.deltaTime * OneSecPlusAmountX;
        MoveY += Time.deltaTime * OneSecPlusAmountY;

        Vector2 OffsetNum = new Vector2(MoveX, MoveY);
        _Material.SetTextureOffset("_MainTex", OffsetNum);
    }
}
