/*
 * One owned land: its ID, the cost paid, the amount held and the age value passed in at purchase.
 */
using UnityEngine;

public class OwnLand
{
    public int landId;
    public decimal cost;
    public int hold;
    public int buyAge;
    public OwnLand(int id,decimal price, int have, int currencyAge)
    {
        landId = id;
        cost = price;
        hold = have;
        buyAge = currencyAge;
    }
}
