/*
 * Runs a five-tile sorting round. Init reads the level's questions and answers and picks five of
 * them. It works out their correct ascending or descending order, using decimal or long values,
 * and reshuffles them so no tile starts in its correct slot. It then hands each tile its label and
 * target index. During play, TileUpdateDrag and TileEndDrag keep m_pSlots consistent by shifting
 * neighbouring tiles whenever a dragged tile crosses into another slot. Scoring, intro, outro and
 * answer display all read through the slots or tiles filled in Init, so Init must run before any
 * of them.
 */
using System;
using System.Globalization;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;

public class sortPanelScript : tilePanelScript
{
	private const int NUM_QUESTIONS = 5;

	/// <summary>
	/// Parallel arrays of length NUM_QUESTIONS. A tile's index never changes, but which slot holds
	/// it changes as the player drags.
	/// </summary>
	private dragTileScript[] m_pTiles;
	private dragSlotScript[] m_pSlots;
	/// <summary>
	/// Counts down to the next answer toggle while m_bShowingAnswers is set.
	/// </summary>
	private float m_fAnswerTimer;
	private bool m_bShowingAnswers;

	private void Start () {

	}
	
	// Update is called once per frame
	private void Update () {
        // After ShowAnswers, every tile flips its display once every two seconds. Adding 2, rather
        // than setting it, keeps the cadence steady when a frame overshoots zero.
        if (m_bShowingAnswers)
        {
            m_fAnswerTimer -= Time.deltaTime;
            if (m_fAnswerTimer <= 0)
            {
                m_fAnswerTimer += 2;
                for (int ii = 0; ii < m_pTiles.Length; ii++)
                {
                    m_pTiles[ii].ToggleAnswer();
                }
            }
        }
	}

    override public void Init()
    {
        base.Init();

        m_bShowingAnswers = false;
        m_fAnswerTimer = 0;
        
        m_pTiles = new dragTileScript[NUM_QUESTIONS];
        m_pSlots = new dragSlotScript[NUM_QUESTIONS];

        // Scene objects are found by name, SortTile_01 to SortTile_05 and SortSlot_01 to
        // SortSlot_05. Slot i starts holding tile i, so the tile index also fixes the starting
        // position on screen.
        for (int iPositions = 0; iPositions < NUM_QUESTIONS; iPositions++)
        {
            m_pTiles[iPositions] = GameObject.Find("SortTile_0" + (iPositions + 1).ToString()).GetComponent<dragTileScript>();
            m_pSlots[iPositions] = GameObject.Find("SortSlot_0" + (iPositions + 1).ToString()).GetComponent<dragSlotScript>();

            m_pTiles[iPositions].Setup();
            m_pTiles[iPositions].SetSortType();

            m_pSlots[iPositions].SetIndex(iPositions);
            m_pSlots[iPositions].SetTile(m_pTiles[iPositions], false);
        }

        // Seeding happens before GetSortRandomQuestions and the shuffles in
        // CheckQuestionsNotInOrder. Online play hands seeding to the current multiplayer game;
        // offline play seeds Unity's Random from the clock ticks cast to int.
        if (globals.is_online_mode)
        {
            saveDataManager.Instance.multiplayerData.GetCurrentGame().SetRandSeed();

        }
        else
        {
            Random.InitState((int)DateTime.Now.Ticks);
        }

        string[] questions = globals.GetQuestions();
        string[] answers = globals.GetAnswers();

        //Get the indexes of the five questions we will use
        int[] random_questions = globals.GetSortRandomQuestions(NUM_QUESTIONS);

        JsonLevelData level_data = globals.currentLevelDetail;
        // A listreverse of "1" makes the correct order descending.
        bool reverse_order = level_data.listreverse == "1";

        //First check whether we are sorting decimal values, it affects our sorting methodology
        //If a . exists in the answer, then just check all of them for safetys sake!
        if (ItemDataContainsCharacter(answers, "."))
        {
            //Convert all to decimals and back and then to string to sanitise the data!
            for (int ii = 0; ii < answers.Length; ii++)
            {
                // "NULL" entries in any letter case are left untouched. Any other non-numeric
                // entry makes decimal.Parse throw.
                if (answers[ii].ToUpper() == "NULL")
                {
                    continue;
                }

                // Normalises each value so the strings match what decimal.ToString produces in
                // sorted_order, because CheckQuestionsNotInOrder compares the two as strings. For
                // example, "1.50" becomes "1.5".
                answers[ii] = string.Format(CultureInfo.InvariantCulture, "{0:G29}", decimal.Parse(answers[ii], CultureInfo.InvariantCulture));
            }

            // Values are parsed only at the five chosen indexes, so unchosen answers affect only
            // the '.' test above.
            decimal[] decimal_array = { decimal.Parse(answers[random_questions[0]], CultureInfo.InvariantCulture), decimal.Parse(answers[random_questions[1]], CultureInfo.InvariantCulture), decimal.Parse(answers[random_questions[2]], CultureInfo.InvariantCulture), decimal.Parse(answers[random_questions[3]], CultureInfo.InvariantCulture), decimal.Parse(answers[random_questions[4]], CultureInfo.InvariantCulture)};
            Array.Sort(decimal_array);

            if (reverse_order == true)
            {
                Array.Reverse(decimal_array);
            }

            string[] sorted_order = { decimal_array[0].ToString(CultureInfo.InvariantCulture), decimal_array[1].ToString(CultureInfo.InvariantCulture), decimal_array[2].ToString(CultureInfo.InvariantCulture), decimal_array[3].ToString(CultureInfo.InvariantCulture), decimal_array[4].ToString(CultureInfo.InvariantCulture) };
            random_questions = CheckQuestionsNotInOrder(random_questions, answers, sorted_order);

            // Tile ii receives the question at shuffled position ii, and tile ii sits in slot ii,
            // so the shuffled order is what the player sees.
            for (int ii = 0; ii < NUM_QUESTIONS; ii++)
            {
                decimal dec_val = decimal.Parse(answers[random_questions[ii]], CultureInfo.InvariantCulture);

                string answer = dec_val.ToString(CultureInfo.InvariantCulture);

                //Add comma seperator if number and not a year
                if (!answer.Contains(".") && answer.Length > 4)
                {
                    answer = dec_val.ToString("N0");
                }

                answer = GetAnswerString(answer, -1);

                // The raw answer string is passed so the target index is found from the number
                // itself, not from the formatted label.
                AddSortedTileF(questions[random_questions[ii]], answer, decimal_array, ii, answers[random_questions[ii]]);
            }
        }
        else
        {
            //Sort the long array
            long[] long_array = { long.Parse(answers[random_questions[0]]), long.Parse(answers[random_questions[1]]), long.Parse(answers[random_questions[2]]), long.Parse(answers[random_questions[3]]), long.Parse(answers[random_questions[4]])};
            Array.Sort(long_array);

            //If we're reversing, then reverse the array
            if (reverse_order == true)
            {
                Array.Reverse(long_array);
            }

            string[] sorted_order = {long_array[0].ToString(), long_array[1].ToString(), long_array[2].ToString(), long_array[3].ToString(), long_array[4].ToString()};
            random_questions = CheckQuestionsNotInOrder(random_questions, answers, sorted_order);

            //Add all of the tiles into the slots in the order we were randomly given
            for (int ii = 0; ii < NUM_QUESTIONS; ii++)
            {
                // A negative value counts its minus sign toward the length check, so -1500 gets
                // separators here and is rebuilt by GetAnswerStringL.
                string answer = answers[random_questions[ii]];
                long l = long.Parse(answers[random_questions[ii]]);

                //Add comma seperator if number and not a year
                if (answer.Length > 4)
                {
                    answer = l.ToString("N0");
                }

                answer = GetAnswerStringL(answer, l);

                AddSortedTile(questions[random_questions[ii]], answer, long_array, ii, answers[random_questions[ii]]);
            }
        }

        // Puts every tile into its pre-intro state; ShowTilesForIntro then reveals them one by
        // one.
        HideTilesForIntro();
            
    }

    /// <summary>
    /// Ordinal substring test. It returns true on the first entry that contains the value and false
    /// for an empty array.
    /// </summary>
    private bool ItemDataContainsCharacter(string[] itemData, string value)
    {
        for (int ii = 0; ii < itemData.Length; ii ++)
        {
            if (itemData[ii].Contains(value))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds a shuffled copy of randomQuestions and retries until none of the five lands in its
    /// sorted slot, so the round never opens with a tile already correct. If three or more answers
    /// share a value no such order exists, so it gives up after 1000 shuffles and keeps the last.
    /// </summary>
    private int[] CheckQuestionsNotInOrder(int[] randomQuestions, string[] itemData, string[] answers)
    {
        int[] checkedQuestions = new int[randomQuestions.Length];

        bool inOrder = false;
        int attempts = 0;

        do
        {
            inOrder = true;

            checkedQuestions = globals.GetRandomOrder(NUM_QUESTIONS);

            //Add all of the tiles into the slots in the order we were randomly given
            for (int ii = 0; ii < randomQuestions.Length; ii++)
            {
                // Maps the permutation of 0 to 4 onto question indexes. Each position is read and
                // written only once, so overwriting in place is fine. For example, permutation
                // [2,0,4,1,3] with randomQuestions [7,3,9,1,5] gives [9,7,5,3,1].
                checkedQuestions[ii] = randomQuestions[checkedQuestions[ii]];

                // Here itemData is the answers array and answers is the sorted string order, so a
                // match means the tile would start in its correct slot.
                if (itemData[checkedQuestions[ii]] == answers[ii].ToString())
                {
                    inOrder = false;
                }
            }

        } while (inOrder == false && ++attempts < 1000);

        return checkedQuestions;
    }

    /// <summary>
    /// With unit "NULL" the plain number is returned. Otherwise every %n in the unit is replaced,
    /// so "%n km" with "12,345" gives "12,345 km".
    /// </summary>
    private string GetAnswerString(string answer, int originalAnswer)
    {
        string unit = globals.currentLevelDetail.unit;

        if (unit.ToUpper() == "NULL")
        {
            if (originalAnswer != -1 && originalAnswer < 0)
            {
                return Math.Abs(originalAnswer).ToString() + " BC";
            }
            
            return answer;
        }

        string answerString = unit.Replace("%n", answer);

        return answerString;
    }

    /// <summary>
    /// With unit "NULL", negative values read as years BC. For example, -500 gives "500 BC" and
    /// -15000 gives "15,000 BC".
    /// </summary>
    private string GetAnswerStringL(string answer, long originalAnswer)
    {
        string unit = globals.currentLevelDetail.unit;

        if (unit.ToUpper() == "NULL")
        {
            if (originalAnswer < 0)
            {
                long l = Math.Abs(originalAnswer);

                if (l.ToString().Length > 4)
                {
                    return l.ToString("N0") + " BC";
                }
                else
                {
                    return l.ToString() + " BC";
                }
            }

            return answer;
        }

        string answerString = unit.Replace("%n", answer);

        return answerString;
    }

    /// <summary>
    /// Finds the target index by string equality against sortedOrder rather than by numeric value.
    /// </summary>
    private void AddSortedTileDate(string question, string answer, string[] sortedOrder, int tileIndex)
    {
        //Work out the correct order this answer should go in
        int iSortedOrder = -1;

        for (int ii = 0; ii < NUM_QUESTIONS; ii ++)
        {
            if (sortedOrder[ii] == answer)
            {
                iSortedOrder = ii;
            }
        }

        m_pTiles[tileIndex].Init(question, answer, iSortedOrder, TileEndDrag, GameObject.Find("Canvas").GetComponent<main_SortScript>().SortInteraction, TileUpdateDrag);
    }

    /// <summary>
    /// The target index is the position of this value in the sorted array. When values repeat, the
    /// loop keeps the last match, so in [3,5,5,8,9] a 5 gets index 2. The value always comes from
    /// the five parsed answers, so a match exists.
    /// </summary>
    private void AddSortedTile(string question, string answer, long[] sortedOrder, int tileIndex, string originalAnswer)
    {
        //Work out the correct order this answer should go in
        int iSortedOrder = -1;

        for (int ii = 0; ii < NUM_QUESTIONS; ii++)
        {
            if (sortedOrder[ii] == long.Parse(originalAnswer))
            {
                iSortedOrder = ii;
            }
        }

        m_pTiles[tileIndex].Init(question, answer, iSortedOrder, TileEndDrag, GameObject.Find("Canvas").GetComponent<main_SortScript>().SortInteraction, TileUpdateDrag);
    }

    /// <summary>
    /// Same search as AddSortedTile, using decimal equality, so "2.0" and "2" are treated as equal.
    /// </summary>
    private void AddSortedTileF(string question, string answer, decimal[] sortedOrder, int tileIndex, string originalAnswer)
    {
        //Work out the correct order this answer should go in
        int iSortedOrder = -1;

        for (int ii = 0; ii < NUM_QUESTIONS; ii++)
        {
            if (sortedOrder[ii] == decimal.Parse(originalAnswer, CultureInfo.InvariantCulture))
            {
                iSortedOrder = ii;
            }
        }

        m_pTiles[tileIndex].Init(question, answer, iSortedOrder, TileEndDrag, GameObject.Find("Canvas").GetComponent<main_SortScript>().SortInteraction, TileUpdateDrag);
    }

    /// <summary>
    /// Counts tiles that report themselves correct, giving a value from 0 to NUM_QUESTIONS.
    /// </summary>
    public int GetNumCorrect()
    {
        int iNumCorrect = 0;

        for (int i = 0; i < NUM_QUESTIONS; i++)
        {
            if (m_pTiles[i].IsCorrect())
            {
                iNumCorrect ++;
            }
        }

        return iNumCorrect;
    }

    /// <summary>
    /// Picks the slot whose y position is nearest the tile's centre. The -1 marks that no slot has
    /// been measured yet, and a tie keeps the lower index because the comparison is strict.
    /// </summary>
    public int GetClosestSlot(dragTileScript pTile)
    {
        float tileY = pTile.GetCentreY();

        float distance = -1;

        int iClosestSlot = 0;

        for (int i = 0; i < NUM_QUESTIONS; i ++)
        {
            float slotY = m_pSlots[i].transform.position.y;

            float diff = Mathf.Abs(slotY - tileY);

            if (distance == -1 || distance > diff)
            {
                distance = diff;
                iClosestSlot = i;
            }
        }


        return iClosestSlot;
    }

    /// <summary>
    /// Runs while dragging. When the tile crosses into another slot, the tiles in between shift one
    /// place toward the slot it left and snap there. Moving from slot 1 to slot 3 moves the tiles
    /// in slots 2 and 3 into slots 1 and 2. The dragged tile is assigned to its new slot without
    /// snapping, so it keeps following the pointer.
    /// </summary>
    public void TileUpdateDrag(dragTileScript pTile)
    {
        int iClosestSlot = GetClosestSlot(pTile);

        dragSlotScript pSlot = m_pSlots[iClosestSlot];

        if (pSlot != pTile.GetSlot())
        {
            dragSlotScript oldSlot = pTile.GetSlot();
            oldSlot.SetTile(null, false);

            //Find the index of the slot we are moving from
            int iOldIndex = oldSlot.GetIndex();

            if (iOldIndex < iClosestSlot)
            {
                for (int i = iOldIndex + 1; i < iClosestSlot + 1; i++)
                {
                    dragTileScript movingTile = m_pSlots[i].GetTile();
                    m_pSlots[i].SetTile(null, false);
                    m_pSlots[i - 1].SetTile(movingTile, false);
                    m_pSlots[i - 1].SnapTile();
                }
            }
            else
            {
                for (int i = iOldIndex - 1; i > iClosestSlot - 1; i--)
                {
                    dragTileScript movingTile = m_pSlots[i].GetTile();
                    m_pSlots[i].SetTile(null, false);
                    m_pSlots[i + 1].SetTile(movingTile, false);
                    m_pSlots[i + 1].SnapTile();
                }
            }

            pSlot.SetTile(pTile, false);
        }
    }

    /// <summary>
    /// On release, a tile already owned by the nearest slot just snaps back. Otherwise the same
    /// shift as TileUpdateDrag runs, and the tile is assigned and snapped into place.
    /// </summary>
    public void TileEndDrag(dragTileScript pTile)
    {
       int iClosestSlot = GetClosestSlot(pTile);

        dragSlotScript pSlot = m_pSlots[iClosestSlot];

        if (pSlot.GetTile() == pTile)
        {
            pSlot.SnapTile();
        }
        else
        {
            dragSlotScript oldSlot = pTile.GetSlot();
            oldSlot.SetTile(null, false);

            //Find the index of the slot we are moving from
            int iOldIndex = oldSlot.GetIndex();

            if (iOldIndex < iClosestSlot)
            {
                for (int i = iOldIndex + 1; i < iClosestSlot + 1; i ++)
                {
                    dragTileScript movingTile = m_pSlots[i].GetTile();
                    m_pSlots[i].SetTile(null, false);
                    m_pSlots[i - 1].SetTile(movingTile, false);
                    m_pSlots[i - 1].SnapTile();
                }              
            }
            else
            {
                for (int i = iOldIndex - 1; i > iClosestSlot -1; i --)
                {
                    dragTileScript movingTile = m_pSlots[i].GetTile();
                    m_pSlots[i].SetTile(null, false);
                    m_pSlots[i + 1].SetTile(movingTile, false);
                    m_pSlots[i + 1].SnapTile();
                }
            }


            pSlot.SetTile(pTile, false);
            pSlot.SnapTile();
        }
    }

    //-----------------------------------------------------------------------
    override public void ShowAnswers(bool gameWon = true)
    {
        //Set each tile to show the correct answer and do the flashing effect of this
        for (int ii = 0; ii < m_pTiles.Length; ii ++)
        {
            m_pTiles[ii].ShowAnswer();
        }

        m_bShowingAnswers = true;
        m_fAnswerTimer = 2;
    }

    /// <summary>
    /// Shows answers once, without starting the toggle timer.
    /// </summary>
    public void ShowCorrectAnswers()
    {
        //Set each tile to show the correct answer but with the correct colour
        for (int ii = 0; ii < m_pTiles.Length; ii++)
        {
            m_pTiles[ii].ShowAnswer();
        }
    }

    public void ResetTileColours()
    {
        for (int ii = 0; ii < m_pTiles.Length; ii++)
        {
            m_pTiles[ii].ResetColours();
        }
    }

    /// <summary>
    /// Reads through the slot, so the result follows the player's current arrangement, not the
    /// starting layout.
    /// </summary>
    public int getTileOrderAtSlot(int iSlot)
    {
        return m_pSlots[iSlot].GetTile().GetOrder();
    }
    /// <summary>
    /// The per-index intro, outro, flash and answer methods below also go through m_pSlots, so
    /// index i means screen position i, not tile i.
    /// </summary>
    override public void HideTilesForIntro()
    {
        for (int ii = 0; ii < m_pSlots.Length; ii++)
        {
            m_pSlots[ii].GetTile().SetReadyToAppear();
        }
    }

    override public void ShowTilesForIntro(int iTileIndex)
    {
        m_pSlots[iTileIndex].GetTile().Appear();
    }

    override public void HideTileForOutro(int iTileIndex)
    {
        m_pSlots[iTileIndex].GetTile().Disappear();
    }

    override public void FlashTile(int iTileIndex)
    {
        m_pSlots[iTileIndex].GetTile().Flash();
    }

    override public void ShowAnswer(int iTileIndex)
    {
        m_pSlots[iTileIndex].GetTile().ShowAnswer();
    }

    override public void DisableTiles(bool bDisable = true)
    {
        for (int ii = 0; ii < m_pTiles.Length; ii++)
        {
            m_pTiles[ii].Disable(bDisable);
        }
    }
}
