/*
 * Keeps one integer balance per currency ID, along with a listener chain per ID; an ID that was
 * never set reads as 0. Every change goes through SetBalance, which pairs the old and new amounts,
 * does nothing when they are equal, stores the new amount and then invokes that ID's listeners.
 * Deposit adds to the current balance through SetBalance.
 */
using System;
using System.Collections.Generic;

namespace CoreFramework
{
    /// <summary>
    /// Balances by currency. Every change of a balance is told to that currency's listeners.
    /// </summary>
    public sealed class BankService : Service
    {
        public struct Balance
        {
            public int m_previous;
            public int m_current;
        }

        private readonly Dictionary<string, int> m_balances = new Dictionary<string, int>();
        private readonly Dictionary<string, Action<string, Balance>> m_listeners = new Dictionary<string, Action<string, Balance>>();

        public void AddCurrencyListener(string currencyID, Action<string, Balance> listener)
        {
            Action<string, Balance> listeners;
            // For a currency with no listeners yet, listeners stays null, and null + listener is
            // just listener.
            m_listeners.TryGetValue(currencyID, out listeners);
            m_listeners[currencyID] = listeners + listener;
        }

        private int GetBalance(string currencyID)
        {
            int balance;
            m_balances.TryGetValue(currencyID, out balance);

            return balance;
        }

        public void SetBalance(string currencyID, int amount)
        {
            Balance balance = new Balance { m_previous = GetBalance(currencyID), m_current = amount };
            // An unchanged amount stores nothing and notifies no one, so depositing 0 is silent.
            if (balance.m_current == balance.m_previous)
            {
                return;
            }

            // The new amount is stored before the listeners are invoked.
            m_balances[currencyID] = amount;

            Action<string, Balance> listeners;
            if (m_listeners.TryGetValue(currencyID, out listeners))
            {
                listeners.SafeInvoke(currencyID, balance);
            }
        }

        public void Deposit(string currencyID, int amount)
        {
            // A negative amount withdraws: with balance 10, Deposit(-3) calls SetBalance(7), and
            // listeners get previous 10 and current 7.
            SetBalance(currencyID, GetBalance(currencyID) + amount);
        }

        public void Deposit(CurrencyItem item)
        {
            Deposit(item.m_currencyID, item.m_value);
        }
    }
}
