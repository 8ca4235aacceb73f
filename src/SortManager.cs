/*
 * Filters, searches and sorts a list of CardStatus cards using settings held in one static
 * SortDetail. SortDetail keeps two SortDataContainer snapshots: callers edit the front one through
 * the Set methods, and DataUpdate either commits front into back or restores front from back. Sort
 * reads the front settings and narrows the cards by keyword, then collects them by cost band,
 * orders them with one of the paired comparers, and finally commits the front settings. Each
 * setting is a bool list indexed by its enum, so each enum's Count value fixes the length of its
 * list.
 */
using System;
using System.Collections.Generic;

public class SortManager
{
    /// <summary>
    /// The values from All to Filter6Over index the filter list. None and Count are sentinels that
    /// the getters and setters reject, and Count also sets the list length.
    /// </summary>
    public enum Filter
    {
        None = -1,
        All,
        Filter2Below,
        Filter3,
        Filter4,
        Filter5,
        Filter6Over,
        Count,
    }

    public enum State
    {
        None = -1,
        Rare,
        Time,
        Level,
        Atk,
        Def,
        Count,
    }

    public enum Order
    {
        None = -1,
        Ascend,
        Descend,
        Count,
    }

    /// <summary>
    /// Holds one snapshot of the settings. The copy constructor builds new lists so that edits to
    /// one snapshot never reach another. With no argument the lists start empty and are sized later
    /// by SortDetail's reset methods.
    /// </summary>
    public class SortDataContainer
    {
        public List<bool> filter;
        public List<bool> state;
        public List<bool> order;
        public string keyword;

        public SortDataContainer(
            SortDataContainer someSortDataContainer = null)
        {
            if (someSortDataContainer == null)
            {
                filter = new List<bool>();
                state  = new List<bool>();
                order  = new List<bool>();
                keyword = string.Empty;
            }
            else
            {
                filter = new List<bool>(someSortDataContainer.filter);
                state =  new List<bool>(someSortDataContainer.state);
                order =  new List<bool>(someSortDataContainer.order);
                keyword = someSortDataContainer.keyword;
            }
        }
    }

    public class SortDetail
    {
        /// <summary>
        /// backData is the committed snapshot and frontData is the one being edited. Only frontData
        /// is read by the getters and by Sort.
        /// </summary>
        SortDataContainer backData  = new SortDataContainer();
        SortDataContainer frontData = new SortDataContainer();

        /// <summary>
        /// Reset fills frontData with the defaults and DataUpdate(false) copies them into backData,
        /// so both snapshots start equal and correctly sized.
        /// </summary>
        public SortDetail()
        {
            Reset();
            DataUpdate(false);
        }

        /// <summary>
        /// The defaults are filter All, state Rare, order Descend and an empty keyword.
        /// </summary>
        public void Reset()
        {
            FilterReset();
            StateReset();
            OrderReset();
            KeywordReset();
        }

        /// <summary>
        /// Rebuilds the list with one entry per Filter value below Count, all off except All.
        /// Clearing first keeps the length at Count on repeated calls.
        /// </summary>
        private void FilterReset()
        {
            frontData.filter.Clear();
            for (int i = 0; i < (int)Filter.Count; ++i)
            {
                frontData.filter.Add(false);
            }
            frontData.filter[(int)Filter.All] = true;
        }

        private void StateReset()
        {
            frontData.state.Clear();
            for (int i = 0; i < (int)State.Count; ++i)
            {
                frontData.state.Add(false);
            }
            frontData.state[(int)State.Rare] = true;
        }

        private void OrderReset()
        {
            frontData.order.Clear();
            for (int i = 0; i < (int)Order.Count; ++i)
            {
                frontData.order.Add(false);
            }
            frontData.order[(int)Order.Descend] = true;
        }

        private void KeywordReset()
        {
            frontData.keyword = string.Empty;
        }

        /// <summary>
        /// Cost filters toggle and can be combined, while All means no cost filter. The method
        /// returns false only for the sentinels.
        /// </summary>
        public bool SetFilter(Filter someFilter)
        {
            if (someFilter == Filter.None ||
                someFilter == Filter.Count)
            {
                return false;
            }

            // Choosing All calls Reset, so it also restores the state, order and keyword defaults,
            // not just the filter list.
            if (someFilter == Filter.All)
            {
                Reset();
                return true;
            }

            // Turning off the last active cost filter turns All back on, so the list never ends
            // with every entry false. For example, with only Filter3 on, SetFilter(Filter3) clears
            // it, the count of true entries is 0, and All is set.
            if (frontData.filter[(int)someFilter] == true)
            {
                frontData.filter[(int)someFilter] = false;
                if (frontData.filter.FindAll(weithoutAll =>
                     weithoutAll == true).Count == 0)
                {
                    frontData.filter[(int)Filter.All] = true;
                }
                return true;
            }

            // Switching on a cost filter clears All, so Sort does not add the full list on top of
            // the band.
            frontData.filter[(int)Filter.All] = false;
            frontData.filter[(int)someFilter] = true;

            return true;
        }

        /// <summary>
        /// State is exclusive: every entry is cleared before the chosen one is set, so exactly one
        /// is true after a successful call.
        /// </summary>
        public bool SetState(State someState)
        {
            if (someState == State.None ||
                someState == State.Count)
            {
                return false;
            }

            for (int i = 0; i < frontData.state.Count; ++i)
            {
                frontData.state[i] = false;
            }

            frontData.state[(int)someState] = true;

            return true;
        }

        /// <summary>
        /// Order is exclusive in the same way as state.
        /// </summary>
        public bool SetOrder(Order someOrder)
        {
            if (someOrder == Order.None ||
                someOrder == Order.Count)
            {
                return false;
            }

            for (int i = 0; i < frontData.order.Count; ++i)
            {
                frontData.order[i] = false;
            }

            frontData.order[(int)someOrder] = true;

            return true;
        }

        public void SetKeyword(string someKeyword)
        {
            // An empty keyword turns off the keyword search in ExtractionByKeyword.
            frontData.keyword = someKeyword;
        }

        /// <summary>
        /// Passing true discards pending edits by replacing frontData with a copy of backData.
        /// Passing false commits them by replacing backData with a copy of frontData. Copying keeps
        /// the two snapshots from sharing lists.
        /// </summary>
        public void DataUpdate(bool someFrontOrBack)
        {
            if (someFrontOrBack)
            {
                frontData = new SortDataContainer(backData);
            }
            else
            {
                backData = new SortDataContainer(frontData);
            }
        }

        /// <summary>
        /// The sentinels read as false instead of indexing at -1 or Count, which would be out of
        /// range.
        /// </summary>
        public bool GetFilter(Filter someFilter)
        {
            if (someFilter == Filter.None ||
                someFilter == Filter.Count)
            {
                return false;
            }

            return frontData.filter[(int)someFilter];
        }

        public bool GetState(State someState)
        {
            if (someState == State.None ||
                someState == State.Count)
            {
                return false;
            }

            return frontData.state[(int)someState];
        }

        public bool GetOrder(Order someOrder)
        {
            if (someOrder == Order.None ||
                someOrder == Order.Count)
            {
                return false;
            }

            return frontData.order[(int)someOrder];
        }

        public string GetKeyword()
        {
            return frontData.keyword;
        }

        /// <summary>
        /// These overloads return frontData's own list, not a copy, so a caller's writes change the
        /// live settings without going through the Set methods' rules.
        /// </summary>
        public List<bool> GetFilter()
        {
            return frontData.filter;
        }

        public List<bool> GetState()
        {
            return frontData.state;
        }

        public List<bool> GetOrder()
        {
            return frontData.order;
        }
    }

    /// <summary>
    /// A single settings instance is shared by all callers and starts with the default settings.
    /// </summary>
    static public SortDetail sortDetail = new SortDetail();

    /// <summary>
    /// With a null request, the cards come from the user's card data (see ExtractionByKeyword). The
    /// result is a new list, so the source list is never reordered.
    /// </summary>
    static public List<CardStatus> Sort(List<CardStatus> requestCardData = null)
    {
        List<CardStatus> base_list    = new List<CardStatus>(ExtractionByKeyword(requestCardData));
        List<CardStatus> sorting_list = new List<CardStatus>();

        // When All is on, the cost filters are normally off. The bands (cost at most 2, 3, 4, 5,
        // at least 6) are disjoint, so each card is added at most once.
        if (sortDetail.GetFilter(Filter.All))
        {
            var find = base_list;
            sorting_list.AddRange(find);
        }

        if (sortDetail.GetFilter(Filter.Filter2Below))
        {
            var find = base_list.FindAll(find => find.cost <= 2);
            sorting_list.AddRange(find);
        }

        if (sortDetail.GetFilter(Filter.Filter3))
        {
            var find = base_list.FindAll(find => find.cost == 3);
            sorting_list.AddRange(find);
        }

        if (sortDetail.GetFilter(Filter.Filter4))
        {
            var find = base_list.FindAll(find => find.cost == 4);
            sorting_list.AddRange(find);
        }

        if (sortDetail.GetFilter(Filter.Filter5))
        {
            var find = base_list.FindAll(find => find.cost == 5);
            sorting_list.AddRange(find);
        }

        if (sortDetail.GetFilter(Filter.Filter6Over))
        {
            var find = base_list.FindAll(find => find.cost >= 6);
            sorting_list.AddRange(find);
        }

        // Only the first true state in this chain is used. If none is true, the list keeps its
        // filtered order.
        if (sortDetail.GetState(State.Rare))
        {
            // Descend picks the D comparer and then the whole list is reversed further down. The D
            // comparers sort the key ascending but cost and cardId descending, so after the
            // reversal the key is descending while ties stay in ascending cost, then cardId. For
            // example, (rare 5, cost 2), (rare 5, cost 4) and (rare 3, cost 1) sort as
            // (3,1),(5,4),(5,2) and reverse to (5,2),(5,4),(3,1).
            if (sortDetail.GetOrder(Order.Descend))
            {
                sorting_list.Sort(CompareByRarePatternD);
            }
            else
            {
                sorting_list.Sort(CompareByRarePatternA);
            }
        }
        else if (sortDetail.GetState(State.Time))
        {
            if (sortDetail.GetOrder(Order.Descend))
            {
                sorting_list.Sort(CompareByTimePatternD);
            }
            else
            {
                sorting_list.Sort(CompareByTimePatternA);
            }
        }
        else if (sortDetail.GetState(State.Level))
        {
            if (sortDetail.GetOrder(Order.Descend))
            {
                sorting_list.Sort(CompareByLevelPatternD);
            }
            else
            {
                sorting_list.Sort(CompareByLevelPatternA);
            }
        }
        else if (sortDetail.GetState(State.Atk))
        {
            if (sortDetail.GetOrder(Order.Descend))
            {
                sorting_list.Sort(CompareByAtkPatternD);
            }
            else
            {
                sorting_list.Sort(CompareByAtkPatternA);
            }
        }
        else if (sortDetail.GetState(State.Def))
        {
            if (sortDetail.GetOrder(Order.Descend))
            {
                sorting_list.Sort(CompareByDefPatternD);
            }
            else
            {
                sorting_list.Sort(CompareByDefPatternA);
            }
        }

        // The reversal runs whenever Descend is on, even if no state matched and nothing was
        // sorted.
        if (sortDetail.GetOrder(Order.Descend))
        {
            sorting_list.Reverse();
        }

        // Each sort commits the current front settings as the new back snapshot, so a later
        // DataUpdate(true) restores these settings.
        sortDetail.DataUpdate(false);

        return sorting_list;
    }

    /// <summary>
    /// Copies the source into a new list. An empty keyword returns every card in source order.
    /// </summary>
    static private List<CardStatus> ExtractionByKeyword(List<CardStatus> requestCardData = null)
    {
        List<CardStatus> base_list    = new List<CardStatus>(requestCardData == null ? SingletonMonoBehaviour<UserData>.Instance.Usercarddata : requestCardData);
        List<CardStatus> sorting_list = new List<CardStatus>();

        if (sortDetail.GetKeyword() == string.Empty)
        {
            return base_list;
        }

        // A card matches if its name, or any skill's name or sum, contains the keyword, using
        // case-sensitive ordinal string.Contains. The else branch and the breaks add each card at
        // most once, and matches keep their source order.
        foreach (var find in base_list)
        {
            if (find.name.Contains(sortDetail.GetKeyword()))
            {
                sorting_list.Add(find);
            }
            else
            {
                foreach (var skill in find.skillList)
                {
                    if (skill.name.Contains(sortDetail.GetKeyword()))
                    {
                        sorting_list.Add(find);
                        break;
                    }
                    if (skill.sum.Contains(sortDetail.GetKeyword()))
                    {
                        sorting_list.Add(find);
                        break;
                    }
                }
            }
        }

        return sorting_list;
    }

    /// <summary>
    /// Each comparer orders by its key, then cost, then cardId, and returns the subtraction of the
    /// first field that differs. The A versions sort all three fields ascending.
    /// </summary>
    static private int CompareByRarePatternA(CardStatus a, CardStatus b)
    {
        return a.rare != b.rare ? a.rare - b.rare :
               a.cost != b.cost ? a.cost - b.cost :
                a.cardId - b.cardId;
    }

    /// <summary>
    /// The D versions keep the key ascending but reverse cost and cardId, to suit the Reverse call
    /// in Sort.
    /// </summary>
    static private int CompareByRarePatternD(CardStatus a, CardStatus b)
    {
        return a.rare != b.rare ? a.rare  - b.rare :
               a.cost != b.cost ? b.cost  - a.cost :
                b.cardId - a.cardId;
    }

    /// <summary>
    /// The Time comparers use index as their key. The final ": 0" gives the same result as
    /// subtracting equal cardIds.
    /// </summary>
    static private int CompareByTimePatternA(CardStatus a, CardStatus b)
    {
        return a.index != b.index ? a.index - b.index :
               a.cost  != b.cost  ? a.cost  - b.cost :
               a.cardId != b.cardId ? a.cardId - b.cardId : 0;
    }

    static private int CompareByTimePatternD(CardStatus a, CardStatus b)
    {
        return a.index != b.index ? a.index - b.index :
               a.cost  != b.cost  ? b.cost  - a.cost :
                b.cardId - a.cardId;
    }

    static private int CompareByLevelPatternA(CardStatus a, CardStatus b)
    {
        return a.lv   != b.lv   ? a.lv   - b.lv :
               a.cost != b.cost ? a.cost - b.cost :
                a.cardId - b.cardId;
    }

    static private int CompareByLevelPatternD(CardStatus a, CardStatus b)
    {
        return a.lv   != b.lv   ? a.lv   - b.lv :
               a.cost != b.cost ? b.cost - a.cost :
                b.cardId - a.cardId;
    }

    static private int CompareByAtkPatternA(CardStatus a, CardStatus b)
    {
        return a.atk   != b.atk   ? a.atk  - b.atk :
               a.cost != b.cost ? a.cost - b.cost :
               a.cardId != b.cardId ? a.cardId - b.cardId : 0;
    }

    static private int CompareByAtkPatternD(CardStatus a, CardStatus b)
    {
        // Writing the test as b.cost != a.cost gives the same result as a.cost != b.cost.
        return a.atk != b.atk     ? a.atk - b.atk :
               b.cost != a.cost   ? b.cost  - a.cost :
                b.cardId - a.cardId;
    }

    static private int CompareByDefPatternA(CardStatus a, CardStatus b)
    {
        return a.def != b.def ? a.def - b.def :
               a.cost != b.cost ? a.cost - b.cost :
                a.cardId - b.cardId;
    }

    static private int CompareByDefPatternD(CardStatus a, CardStatus b)
    {
        return a.def != b.def ? a.def - b.def :
               b.cost != a.cost ? b.cost - a.cost :
                b.cardId - a.cardId;
    }
}
