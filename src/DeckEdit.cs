/*
 * Picks card indexes for an automatic deck. For each cost, cards of the chosen job type or COMMON
 * are scored by atk + def + skill value and taken in descending score order, up to a fixed number
 * of slots. When the last slot is tied with a card left out, the tie is settled by job type and
 * rarity instead of by sort order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;

/// <summary>
/// DeckEdit:デッキを管理するため、デッキへのカードの操作や消費コスト、補正、等を管理する静的クラスです.
/// </summary>
public class DeckEdit
{
	/// <summary>
	/// カード概数と点数の構造体
	/// </summary>
	public class CardStatusWithEvaluation
	{
		public CardStatus Cardstatus;	//<-カードの種類
		public int Evaluation;			//<-点数

		/// <summary>
		/// コンストラクタでメンバ変数にはめ込み
		/// </summary>
		public CardStatusWithEvaluation(CardStatus cardstatus,int evaluation)
		{
			Cardstatus = cardstatus;
			Evaluation = evaluation;
		}
	}

	/// <summary>
	/// 参照関数で結果を返す
	/// </summary>
	/// <param name="cardList">カードのリスト</param>
	/// <param name="type">選択しているジャンル</param>
	/// <returns></returns>
	public static List<int> GetAutoDeck(List<CardStatus> cardList,JOB_TYPE type)
	{
		List<int> result = new List<int>();
		// The slot counts for costs 1 to 5 are 0, 3, 4, 2 and 1. So at most 10 indexes come back,
		// cost-1 cards are never picked, and fewer come back when a cost has too few candidates.
		result.AddRange(AutoCostCardSet(cardList,type,1,0));
		result.AddRange(AutoCostCardSet(cardList, type, 2, 3));
		result.AddRange(AutoCostCardSet(cardList, type, 3, 4));
		result.AddRange(AutoCostCardSet(cardList, type, 4, 2));
		result.AddRange(AutoCostCardSet(cardList, type, 5, 1));
		return result;
	}


	/// <summary>
	/// リストから選択しているジャンルによって得られたコストで評価した点数で降順、指定した枚数ソートして返す
	/// </summary>
	/// <param name="cardList">デッキに使われているカード</param>
	/// <param name="Jobtype">選択しているジャンル</param>
	/// <param name="cost" > 必要なコスト</param >
	/// <param name="evaluationNumber" > 必要なコストのカードの枚数</param >
	private static List<int> AutoCostCardSet(List<CardStatus> cardList, JOB_TYPE Jobtype, int cost, int evaluationNumber)
	{
		List<int> result = new List<int>();
		//選ばれたジャンルに必要なコストまたは共通に必要なコストのcardのList作成
		List<CardStatus> cuslist = new List<CardStatus>();
		// Only cards with exactly this cost qualify, and only if they are of the chosen job type
		// or COMMON.
		cuslist = cardList.FindAll(x => x.cost == cost && (x.jobType == Jobtype||x.jobType== JOB_TYPE.COMMON));

		//カードに対しての合算した点数を設定したList作成
		List<CardStatusWithEvaluation> Evaluationlist = new List<CardStatusWithEvaluation>();

		for (var i = 0; i < cuslist.Count; i++)
		{
			var atk = cuslist[i].atk;
			var def = cuslist[i].def;
			var addSki = 0;
			// A card without a skill adds 0 to its score.
			if (cuslist[i].skill != null)
			{
				addSki = cuslist[i].skill.value;
			}
			var e = atk + def + addSki;
			Evaluationlist.Add(new CardStatusWithEvaluation(cuslist[i], e));
		}
		//降順にする
		Evaluationlist.Sort((a, b) => { return a.Evaluation - b.Evaluation; });
		// Reversing the ascending sort puts the highest score first. List.Sort is unstable, so
		// equal scores come in no fixed order.
		Evaluationlist.Reverse();

		// Checked after scoring, so a zero slot count gives an empty list whatever the cards.
		if (evaluationNumber <= 0)
		{
			return result;
		}

		// Example with N = 3 slots and scores 9, 7, 7, 7, 5: the score at slot 3 equals the score
		// of the first card left out, so 9 is taken outright and the three 7s compete for the 2
		// remaining slots.
		if (Evaluationlist.Count>evaluationNumber)
		{
			//3枚目を保存
			bool[] delbool;
			delbool = new bool[evaluationNumber];

			//2枚目と3枚目が点数一緒なら
			if (Evaluationlist[evaluationNumber-1].Evaluation== Evaluationlist[evaluationNumber].Evaluation)
			{
				for (var i = 0; i < evaluationNumber; i++)
				{
					delbool[i] = false;
				}
				//3枚目の点数保存
				var threepoint = Evaluationlist[evaluationNumber-1].Evaluation;
				//3枚足す,点数をはめる													
				var threenum = evaluationNumber;
				var findint = 0;
				//2枚足す
				for (var i = 0; i < evaluationNumber-1; i++)
				{
					// Cards scoring above the tied value are taken directly; findint counts them
					// and delbool marks them for removal.
					if(Evaluationlist[i].Evaluation != Evaluationlist[evaluationNumber - 1].Evaluation)
					{
						result.Add(Evaluationlist[i].Cardstatus.index);
						delbool[i] = true;
						findint++;
					}
				}

				// Removing from the back keeps the lower indexes valid; threenum ends as the
				// number of slots still open.
				for (var i = evaluationNumber - 1; i >= 0; i--)
				{
					if (delbool[i])
					{
						Evaluationlist.RemoveAt(i);
						threenum--;
					}
				}

				// The pool for the open slots is every card with the tied score, including those
				// beyond the cut.
				Evaluationlist = Evaluationlist.FindAll(x => x.Evaluation == threepoint);

				//別処理
				if (Evaluationlist.Count==evaluationNumber-findint)
				{
					
					for (var i = 0; i < evaluationNumber - result.Count; i++)
					{
						result.Add(Evaluationlist[i].Cardstatus.index);

					}
				}
				else
				{
					//共通は後
					//選ばれているジャンルのカードを入れる
					var jobfilter = Evaluationlist.FindAll(x => x.Cardstatus.jobType == Jobtype);
					//そのリストをレアリティ順に降順させる
					jobfilter.Sort((a, b) => { return a.Cardstatus.rare - b.Cardstatus.rare; });
					// Cards of the chosen job type fill the open slots first, highest rare value
					// first.
					jobfilter.Reverse();

					//ジョブのレアリティ高い順に足してく
					for (var i = 0; i < jobfilter.Count; i++)
					{
						if (threenum > 0)
						{
							result.Add(jobfilter[i].Cardstatus.index);
							threenum--;
						}
					}

					//共通ジョブを入れる
					var comfilter = Evaluationlist.FindAll(x => x.Cardstatus.jobType == JOB_TYPE.COMMON);
					comfilter.Sort((a, b) => { return a.Cardstatus.cost - b.Cardstatus.cost; });
					comfilter.Reverse();

					//共通のコスト高い順に足す
					for (var i = 0; i < comfilter.Count; i++)
					{
						if (threenum > 0)
						{
							// COMMON cards get only the slots the job cards left open.
							result.Add(comfilter[i].Cardstatus.index);
							threenum--;
						}
					}
				}
			}
			else
			{
				//結果を追加
				for (var i = 0; i < evaluationNumber; i++)
				{
					// With no tie at the cut, the top N by score are taken.
					result.Add(Evaluationlist[i].Cardstatus.index);
				}
			}
		}
		else
		{
			// With no more candidates than slots, every candidate is returned in score order.
			for (var i = 0; i < Evaluationlist.Count; i++)
			{
				result.Add(Evaluationlist[i].Cardstatus.index);
			}
		}
		return result;
	}
}
