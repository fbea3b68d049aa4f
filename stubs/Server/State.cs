// Stand-in for the company's account store: accounts, money and play results, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PokerServer
{
    public class Account
    {
        public int Id;
        public string Login;
        public string Email = string.Empty;
        public string PasswordMd5;
        public string Sid;
        public bool Guest;
        public string Social = string.Empty;
        public readonly Dictionary<string, int> Tickets = new Dictionary<string, int>(); // arena tickets by arena
        public long FreeEntryAt; // when the jackpot round's free entry is ready
        public long VipTicketAt;
        public long GrindPoints; // cash grind points of the current milestone's levels
        public readonly HashSet<int> GrindLevelsClaimed = new HashSet<int>();
        public bool GrindMilestoneClaimed;
        public long ArenaPoints; // arena grind points towards the current arena milestone
        public int ArenaMilestonesClaimed;
        public long Money;
        public long MoneyWon;
        public long MoneyLost;
        public int HandsPlayed;
        public int HandsWon;
        public long BiggestPot;
        public long BiggestBankroll = State.StartMoney;
        public string BestHand = string.Empty;
        public string ClientSettings = "{}";
        public readonly Dictionary<int, MissionSlot> Missions = new Dictionary<int, MissionSlot>();
        public long MissionAbortBlock;
        public readonly HashSet<int> Tournaments = new HashSet<int>();
        public int VipPoints; // besides a point a hand: the VIP points of missions and packs
        public int VipLevelPaid;
        public int BonusDays;
        public long BonusReadyAt;
        public readonly HashSet<int> CrmClaimed = new HashSet<int>();
        public long OfferBought; // when the first-time offer was bought
        public readonly HashSet<int> InstallmentsClaimed = new HashSet<int>();
    }

    // A mission slot: its mission counts the hands played and won since its start, until its deadline;
    // claimed or aborted, the slot waits until the deadline for the next mission.
    public class MissionSlot
    {
        public int Played;
        public int Won;
        public long Deadline;
        public bool Waiting;
    }

    // Everything the server knows, in memory: accounts, their money and play results.
    public class State
    {
        public const long StartMoney = 10000;
        private readonly Dictionary<int, Account> _accounts = new Dictionary<int, Account>();
        private int _nextId = 1000;
        private readonly Random _random = new Random();

        public event Action<Account> MoneyChanged;

        public static string Md5(string text)
        {
            return Crypto.GetMD5String(text ?? string.Empty);
        }

        public Account Create(string login, string password, bool guest, string email = "")
        {
            lock (_accounts)
            {
                var account = new Account
                {
                    Id = ++_nextId,
                    Login = login ?? "Player" + (_nextId),
                    Email = email ?? string.Empty,
                    PasswordMd5 = Md5(password),
                    Sid = NewSecret(),
                    Guest = guest,
                    Money = StartMoney
                };
                _accounts[account.Id] = account;
                return account;
            }
        }

        public string NewSecret()
        {
            lock (_random)
                return Convert.ToHexString(BitConverter.GetBytes(_random.NextInt64())).ToLowerInvariant();
        }

        public Account Get(int id)
        {
            lock (_accounts)
                return _accounts.TryGetValue(id, out var a) ? a : null;
        }

        public Account Find(string loginOrEmail)
        {
            if (string.IsNullOrEmpty(loginOrEmail)) return null;
            lock (_accounts)
                return _accounts.Values.FirstOrDefault(a => string.Equals(a.Login, loginOrEmail, StringComparison.OrdinalIgnoreCase)
                    || (a.Email.Length > 0 && string.Equals(a.Email, loginOrEmail, StringComparison.OrdinalIgnoreCase)));
        }

        public List<Account> All()
        {
            lock (_accounts)
                return _accounts.Values.ToList();
        }

        public Account FindSocial(string social)
        {
            lock (_accounts)
                return _accounts.Values.FirstOrDefault(a => a.Social == social);
        }

        // The lobby password is the MD5 of the account's password, or the SID a social login gave.
        public Account Authenticate(string login, string password, out string reason)
        {
            Account account = Find(login);
            reason = account == null ? "Unknown account: " + login
                : password != account.PasswordMd5 && password != account.Sid ? "Wrong password" : null;
            return reason == null ? account : null;
        }

        public long Move(Account account, long delta)
        {
            long money;
            lock (account)
            {
                if (account.Money + delta < 0)
                    delta = -account.Money;
                account.Money += delta;
                money = account.Money;
                account.BiggestBankroll = Math.Max(account.BiggestBankroll, money);
            }
            MoneyChanged?.Invoke(account);
            return delta;
        }

        public int Next(int max)
        {
            lock (_random)
                return _random.Next(max);
        }
    }
}
