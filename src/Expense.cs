/*
 * Pairs an integer expense amount with a machine's grid position, as a plain mutable data holder.
 */
using UnityEngine;
using UnityEngine.UI;

public class Expense
{
    private int expenseAmount;
    private Vector2 positionOfMachine;

    public Expense(int expenseAmount, Vector2 positionOfMachine)
    {
        this.expenseAmount = expenseAmount;
        this.positionOfMachine = positionOfMachine;
    }

    public int ExpenseAmount
    {
        get { return expenseAmount; }
        set { expenseAmount = value; }
    }

    public Vector2 PositionOfMachine
    {
        get { return positionOfMachine; }
        set { positionOfMachine = value; }
    }
}
