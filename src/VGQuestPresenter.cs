/*
 * Opens and closes the in-quest menu. The menu button shows a backdrop that fades to
 * half-transparent black while the frame scales from zero to full size over 0.2 seconds. The back
 * button reverses both, then hides the backdrop and sets Time.timeScale to 1 once the shrink
 * finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class VGQuestPresenter : MonoBehaviour
{
    /// <summary>
    /// メニューボタン
    /// </summary>
    [SerializeField] private Button _menuButton;
    /// <summary>
    /// アイテム画面終了ボタン
    /// </summary>
    [SerializeField] private Button _backButton;
    /// <summary>
    /// メニューの背景フレーム
    /// </summary>
    [SerializeField] private RectTransform _bgFlame;
    Image _menuTabImage = null;

    readonly Color _halfAlpha = new Color(0, 0, 0, 0.5f);
    readonly Color _noneAlpha = new Color(0, 0, 0, 0f);

    void Awake() {
        // Turns off Unity's default logger, so Debug.Log calls print nothing from then on.
        Debug.logger.logEnabled = false;
    }
    void Start() {

        // The backdrop is the Image on the frame's parent; it starts hidden and fully transparent.
        _menuTabImage = _bgFlame.transform.parent.gameObject.GetComponent<Image>();
        _menuTabImage.color = _noneAlpha;
        _menuTabImage.gameObject.SetActive(false);
        _bgFlame.localScale = new Vector3(0, 0, 0);
        _menuButton.SetOnClick(_ => {

            _menuTabImage.gameObject.SetActive(true);
            _menuTabImage.DOColor(_halfAlpha, 0.2f);
            _bgFlame.DOScale(1.0f, 0.2f).OnComplete(()=> 
            {
            });
        });
        _backButton.SetOnClick(_ => {
            _menuTabImage.DOColor(_noneAlpha, 0.2f);
            _bgFlame.DOScale(0.0f, 0.2f).OnComplete(() => {

                _menuTabImage.gameObject.SetActive(false);
                Time.timeScale = 1.0f;
            });
        });
    }
}
