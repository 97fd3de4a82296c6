/*
 * Spawns a burst of Coin prefabs around its own position and sends each one flying to the money
 * display. It destroys itself six seconds later. Start calls RunEff(0), which means a random coin
 * count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoneyCollect : BaseController
{
    private Transform m_Transform;

    private void Awake()
    {
        m_Transform = transform;
    }

    // Start is called before the first frame update
    private void Start()
    {
        RunEff(0);
    }

    private void Update()
    {
    }

    public void RunEff(int number = 0)
    {
        Clear();

        // Zero or a negative count picks 10 to 19 coins, because an int Random.Range excludes its
        // max.
        if (number <= 0)
        {
            number = Random.Range(10, 20);
        }

        for (var i = 0; i < number; i++)
        {
            var obj = InstantiatePrefab("Prefabs/UI/Coin");
            obj.transform.SetParent(m_Transform);
            // Scatters each coin within 30 units in x and 50 units in y of this object's position.
            obj.transform.position = new Vector2(Random.Range(m_Transform.position.x + 30, m_Transform.position.x - 30),
                Random.Range(m_Transform.position.y + 50, m_Transform.position.y - 50));
            obj.transform.localScale = Vector3.one;
        }

        StartCoroutine(Collecting());
    }

    private IEnumerator Collecting()
    {
        yield return new WaitForSeconds(0f);

        foreach (Transform childCoin in m_Transform)
        {
            // EffCollect is called with no amount, so each coin passes its default of 0 to
            // AddMoney.
            childCoin.GetComponent<CoinCollect>().EffCollect();
        }

        // Six seconds outlasts the longest coin flight, at most a 1 s delay plus a 1 s move, so
        // the coins are gone before the parent is destroyed.
        yield return new WaitForSeconds(6f);
        Destroy(m_Transform.gameObject);
    }

    private void Clear()
    {
        foreach (Transform childCoin in m_Transform)
        {
            Destroy(childCoin.gameObject);
        }
    }
}
