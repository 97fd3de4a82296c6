/*
 * Controls one coin that flies to the money text, credits its amount to GameController on arrival
 * and then destroys itself.
 */
using DG.Tweening;
using UnityEngine;

public class CoinCollect : BaseController
{
    private Vector2 _target;
    private Vector2 _orginPos;

    private void Awake()
    {
        // The target is read once in Awake, so a coin flies to where the money text was when it
        // spawned.
        _target = MainController.GameUIController.MoneyText.transform.position;
        _orginPos = transform.position;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void SetRainMoney()
    {
        var yMax = (int) MainController.GameUIController.LineRainMoney.transform.position.y;
        // The y is truncated to int, and an int Random.Range excludes its max, so the coin drops
        // to yMax through yMax + 49 over 0.3 s.
        transform.DOMoveY(Random.Range(yMax, yMax + 50), 0.3f).SetEase(Ease.InCirc);
    }

    public void EffCollect(double money = 0)
    {
        // A random delay of 0 to 1 s staggers coins launched together. Money is added only when
        // each flight completes.
        transform.DOMove(_target, 1).SetEase(Ease.Linear).SetDelay(Random.Range(0f, 1.0f)).OnComplete(() =>
        {
            MainController.GameController.AddMoney(money);
            MainController.GameUIController.UpdateMoneyWithEffCoinCollect();
            Destroy(gameObject);
        });
    }
}
