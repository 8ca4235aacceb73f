/*
 * Runs a loading screen while asset bundles download. Download checks the AssetBundleManager's
 * status every frame and updates the progress bar and counters. The first time it sees the
 * downloading state, it starts a second coroutine that shows random tips. When the download
 * finishes, it either fills the bar and presses OK by itself (nothing was fetched) or shows the OK
 * button. It then waits until the button's listener stops the tips and sets the click flag. Init
 * must run before each Download, because it clears the flags that the loop and the final wait
 * depend on.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class DownloadManager : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Length in seconds of the bar-filling tween used when no files were downloaded.
    /// </summary>
    private const float downloadCompleteAutoEventRunAnimationTime = 0.2f;
    /// <summary>
    /// Reading speed used to size how long a tip stays on screen.
    /// </summary>
    private const int charactersPerSecond = 8;
    private const float tipsFadeTime = 0.5f;
    /// <summary>
    /// Minimum time in seconds a tip is shown, however short its text.
    /// </summary>
    private const float tipsGuaranteeTime = 3f;

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Image imgProgressBar;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text txtProgressPercent;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text txtProgressCount;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text txtTipsTitle;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text txtTipsMain;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Button btnOk;

    /// <summary>
    /// Kept so StopTipsCoroutine can halt the tips. It stays null if the status never reaches
    /// DOWNLOAD.
    /// </summary>
    private UnityEngine.Coroutine tipsCoroutine;
    /// <summary>
    /// Makes sure the tips coroutine starts only once per Download, even though the DOWNLOAD case
    /// runs on every frame.
    /// </summary>
    private bool flagStartDownload;
    /// <summary>
    /// Set by the OK listener. Download's last loop waits on it, so it must be false again before
    /// the next Download.
    /// </summary>
    private bool ClickOKButton;

    /// <summary>
    /// ゲーム内Tipsに登録
    /// </summary>
    private List<TipsData> tipsDataList = new List<TipsData>();

    /// <summary>
    /// Reset at the start of each Download and set on ERROR. A caller checks it after the coroutine
    /// ends, because the error path exits the same way as success.
    /// </summary>
    public bool isError { get; private set; }

    /// <summary>
    /// ダウンロードバーの初期化
    /// </summary>
    public void Init()
    {
        imgProgressBar.fillAmount = 0;
        txtProgressPercent.SetText(string.Empty);
        txtProgressCount.SetText(string.Empty);
        txtTipsTitle.SetText("リソースチェック中");
        txtTipsMain.SetText(string.Empty);

        // The button stays hidden until Download shows it, or until the zero-file path clicks it
        // in code.
        btnOk.gameObject.SetActive(false);
        flagStartDownload = false;
        ClickOKButton = false;
        tipsCoroutine = null;
    }

    /// <summary>
    /// ダウンロードコルーチン
    /// </summary>
    public IEnumerator Download()
    {
		// Clearing first keeps repeated Download calls from stacking several listeners on the same
		// button.
		btnOk.onClick.RemoveAllListeners ();
		btnOk.onClick.AddListener( () => {
            StopTipsCoroutine();
        });
        isError = false;
        bool isComplete = false;

        // The bundle download runs as its own coroutine on this object. This loop only reads its
        // DownloadStatus.
        StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.DownloadAssetBundleCoroutine());

        while (true)
        {
            // Yielding first means the status is read one frame after the download coroutine is
            // started.
            yield return null;

            switch(SingletonMonoBehaviour<AssetBundleManager>.Instance.DownloadStatus)
            {
                case AssetBundleManager.DL_STATUS.READY: break;
                case AssetBundleManager.DL_STATUS.MANIFEST: break;

                // For example, with DLCount 5 and DLFileNum 20, each DOWNLOAD frame shows 25.00%
                // and 5/20.
                case AssetBundleManager.DL_STATUS.DOWNLOAD:
                    if(!flagStartDownload)
                    {
                        flagStartDownload = true;
                        tipsCoroutine = StartCoroutine(ExchangeTipsCoroutine());
                    }

                    ProgressViewUpdate();
                    break;

                case AssetBundleManager.DL_STATUS.COMPLETE:
                    isComplete = true;
                    // The progress view is refreshed only when files were counted, so a zero
                    // DLFileNum never reaches ProgressViewUpdate's division here.
                    if (SingletonMonoBehaviour<AssetBundleManager>.Instance.DLFileNum != 0)
                    {
                        ProgressViewUpdate();
                    }
                    break;

                case AssetBundleManager.DL_STATUS.ERROR:
                    isError = true;
                    break;
            }

            if (isError || isComplete)
            {
                break;
            }
        }

        // On error the coroutine ends at once. The OK button stays hidden and any running tips
        // coroutine is left as it is.
        if (isError)
        {
            yield break;
        }

        // With zero files the OK press is simulated, so the player never has to tap through an
        // empty download.
        if (SingletonMonoBehaviour<AssetBundleManager>.Instance.DLFileNum == 0)
        {
            // ダウンロードがない場合は0.2秒で100%にして自動的にOKボタンを押す
            txtProgressPercent.SetText(string.Empty);
            txtProgressCount.SetText(string.Empty);
            // The tween's onComplete invokes the same listener a real tap would, which sets
            // ClickOKButton and ends the wait below.
            Go.to(imgProgressBar, downloadCompleteAutoEventRunAnimationTime, new GoTweenConfig().floatProp("fillAmount", 1f, false).onComplete(next => btnOk.onClick.Invoke()));
        }
        else
        {
            btnOk.gameObject.SetActive(true);
        }

        // Polled once per frame. Only StopTipsCoroutine, reached through the button listener,
        // releases it.
        while (!ClickOKButton)
        {
            yield return null;
        }
    }

    private void ProgressViewUpdate()
    {
		// Ratio of finished to total files. For example, 3 of 12 gives a fill of 0.25.
		float temp = float.Parse(SingletonMonoBehaviour<AssetBundleManager>.Instance.DLCount.ToString())/float.Parse(SingletonMonoBehaviour<AssetBundleManager>.Instance.DLFileNum.ToString());
		imgProgressBar.fillAmount = temp;
		// The percentage is derived from the fill value just set, so the bar and the text always
		// agree.
		txtProgressPercent.SetText("{0:f2}%", imgProgressBar.fillAmount * 100f);
        txtProgressCount.SetText("{0}/{1}", SingletonMonoBehaviour<AssetBundleManager>.Instance.DLCount, SingletonMonoBehaviour<AssetBundleManager>.Instance.DLFileNum);
    }

    private IEnumerator ExchangeTipsCoroutine()
    {
        // Starts at 0, which lies outside the drawn range 1..Count, so the first draw is never
        // rejected.
        int someBeforeNumber = 0;
        var random = new System.Random();
        // Next's upper bound is exclusive, so the draw covers every tip number from 1 to Count.
        var randomNumber = random.Next(1, tipsDataList.Count + 1);

        while (true)
        {
            // Redraws until the tip differs from the one just shown, so the same tip never appears
            // twice in a row.
            while (randomNumber == someBeforeNumber)
            {
                randomNumber = random.Next(1, tipsDataList.Count + 1);
            }

            // Tips are looked up by their number field rather than by list index. This is why the
            // numbers must run from 1 to Count with no gaps.
            var tipsData = tipsDataList.Find(data => data.number == randomNumber);

            // A drawn number with no matching tip ends the tip cycle for the rest of the download.
            if(tipsData == null)
            {
                yield break;
            }

            txtTipsTitle.SetText(tipsData.title);
            txtTipsMain.SetText(tipsData.main);
			// Fades the body text in to full alpha over tipsFadeTime, while the title text changes
			// at once.
			Go.to (txtTipsMain, tipsFadeTime, new GoTweenConfig ().colorProp ("color", new UnityEngine.Color (1f, 1f, 1f, 1f), false)); 

			// Text length, newline characters included, divided by 8. A 40-character body gives 5
			// s. A 16-character body gives 2 s, which is raised to 3 s below.
			float delay = tipsData.main.Length / (float)charactersPerSecond;                                                // 表示時間が8文字/秒
            if (delay <= tipsGuaranteeTime)
            {
                delay = tipsGuaranteeTime;
            }

            // The fade-in time is added because the fade-in tween and this wait run together.
            yield return new UnityEngine.WaitForSeconds(delay + tipsFadeTime);
			// Fades the body text out to zero alpha, and the wait below lets the fade finish
			// before the next tip.
			Go.to (txtTipsMain, tipsFadeTime, new GoTweenConfig ().colorProp ("color", new UnityEngine.Color (1f, 1f, 1f, 0f), false));
            yield return new UnityEngine.WaitForSeconds(tipsFadeTime);
            // Remembers the tip just shown so the next draw can avoid it.
            someBeforeNumber = randomNumber;
        }
    }

    private void StopTipsCoroutine()
    {
        // The handle is null when downloading never reached DOWNLOAD, such as on the zero-file
        // path. In that case only the flag is set.
        if(tipsCoroutine != null)
        {
            StopCoroutine(tipsCoroutine);
        }
        ClickOKButton = true;
    }

    /// <summary>
    /// Fills the tip list with entries numbered 1 to 26 in order, which the random picker needs.
    /// Line breaks are built into the strings with "\n".
    /// </summary>
    public DownloadManager()
    {
        tipsDataList.Add(new TipsData(1, "ラストグノウシアの世界について", "太古の時代より封印されていた" + "\n" + "「楽園」の扉が開かれたことにより" + "\n" + "伝説の彼方に忘れられし" + "\n" + "いにしえの「聖霊」と「邪霊」が蘇り" + "\n" + "真世界グノウシアは" + "\n" + "「審判の時代」を迎え" + "\n" + "破局へと向かっています。"));
        tipsDataList.Add(new TipsData(2, "プレイヤーの目的", "プレイヤーは「審判の時代」を迎えた真世界" + "\n" + "「グノウシア」を旅しながら、世界を破滅から" + "\n" + "救うことが目的です。" + "\n" + "なぜ「審判の時代」を迎えてしまったのか、" + "\n" + "その謎を解くべく旅を続け、" + "\n" + "この世界を救ってください。"));

        tipsDataList.Add(new TipsData(3, "エブラール", "戦いつづけることを自らの使命とする" + "\n" + "北方出身の戦士。" + "\n" + "様々な体術や武器防具の" + "\n" + "扱い方を熟知しており" + "\n" + "攻守に優れた戦いを繰り広げる。" + "\n" + "忠義に厚く、誰にでも礼儀正しいが" + "\n" + "女性に対して寛容すぎるところがある。"));
        tipsDataList.Add(new TipsData(4, "ソウマ", "世界の運命を見極めるため" + "\n" + "大陸中を旅するニンジャ。" + "\n" + "時には策略で" + "\n" + "またある時には細やかな指先で" + "\n" + "古今東西のあらゆる知と技を駆使し戦う。" + "\n" + "不言実行を貫く彼は一見とっつきづらいが" + "\n" + "常に探求を怠らない姿勢は信頼に値する。"));
        tipsDataList.Add(new TipsData(5, "アルテミア", "退屈な樹海の暮らしに飽きて" + "\n" + "飛び出してきたエルフ。" + "\n" + "遠距離からの攻撃を得意としており" + "\n" + "華奢ながら機敏な動きで敵を翻弄する。" + "\n" + "楽しさを求めて行動する傾向があり" + "\n" + "時にはそれがあだになることも。"));
        tipsDataList.Add(new TipsData(6, "シャンティ", "滅びゆく世界を救うため" + "\n" + "自ら望んで旅に出た聖職者。" + "\n" + "高い霊力の持ち主で" + "\n" + "祈りによる癒しと加護で敵に立ち向かう。" + "\n" + "相手が誰であろうと自分の信念を曲げないが" + "\n" + "しばしばその態度が" + "\n" + "傲慢と取られることがある。"));

        tipsDataList.Add(new TipsData(7, "勝敗について", "制限時間以内に" + "\n" + "敵ヒーローのＨＰを０にするか" + "\n" + "敵ヒーローより自分のヒーローが" + "\n" + "ＨＰを多く残した状態で" + "\n" + "時間切れとなった場合に" + "\n" + "勝利することが出来ます。" + "\n" + "クエストバトルによっては" + "\n" + "条件が異なる場合があります。"));
        tipsDataList.Add(new TipsData(8, "ヒーロー", "4人のヒーローたちはそれぞれに" + "\n" + "使用できるカードが決まっており、" + "\n" + "特徴的なSP（特殊能力）を持っています。" + "\n" + "それぞれの特徴を把握し、" + "\n" + "バトルを有利に進めましょう。"));
        tipsDataList.Add(new TipsData(9, "カードのコスト", "コストは場にユニットとして配置するのに" + "\n" + "必要なエネルギー量であり、" + "\n" + "エネルギーが不足している状態では" + "\n" + "ユニットを呼び出すことが出来ません。"));
        tipsDataList.Add(new TipsData(10, "カードのＡＴＫ（攻撃力）", "ATKはユニットの攻撃力であり、" + "\n" + "この数値分だけ相手のHPにダメージを" + "\n" + "与えることができます。"));
        tipsDataList.Add(new TipsData(11, "カードのＨＰ（耐久力）", "HPはユニットの耐久力であり、" + "\n" + "この値が０になると破壊されてしまい、" + "\n" + "場から取り除かれます。"));
        tipsDataList.Add(new TipsData(12, "デッキ", "バトルで使用する10種20枚のカードセット。" + "\n" + "10種のカードをセットすることで、" + "\n" + "自動的に20枚のデッキとして使用できます。"));
        tipsDataList.Add(new TipsData(13, "エネルギー", "一定時間で自動的に貯まっていき、最大で" + "\n" + "10まで貯めておくことが可能です。" + "\n" + "手札のカードを場に出す際に必要です。"));
        tipsDataList.Add(new TipsData(14, "ユニット", "エネルギーを消費し、手札のカードが自陣に" + "\n" + "配置された状態を「ユニット」と呼びます。" + "\n" + "カードは場に登場しユニットとなる際、" + "\n" + "自動的に溜まっていく攻撃ゲージを持ちます。"));
        tipsDataList.Add(new TipsData(15, "ユニットの攻撃", "ユニットの攻撃ゲージが最大値まで溜まると" + "\n" + "ユニットは自動で正面の敵ユニット、" + "\n" + "正面に敵ユニットがいない場合には" + "\n" + "敵ヒーローを攻撃します。" + "\n" + "攻撃後、攻撃ゲージは" + "\n" + "再度ゼロからカウントされます。"));
        tipsDataList.Add(new TipsData(16, "スキルについて", "カード（ユニット）が持つ特殊な能力です。" + "\n" + "「ユニット化した時」や「破壊された時」など" + "\n" + "条件を満たすことで発動し、" + "\n" + "ダメージを与えたり、味方を強化するなど" + "\n" + "バトルを有利に進めることができます。"));
        tipsDataList.Add(new TipsData(17, "スペシャルの使用方法", "ヒーローごとに持つ能力で" + "\n" + "バトル中、ヒーローの左側に表示された" + "\n" + "ゲージが一定値まで溜まることで" + "\n" + "発動することができます。"));
        tipsDataList.Add(new TipsData(18, "ファイターのスペシャル", "指定した敵陣のユニットを" + "\n" + "１体破壊します。"));
        tipsDataList.Add(new TipsData(19, "ニンジャのスペシャル", "敵陣のユニットすべての攻撃カウントを" + "\n" + "１０秒停止させます。" + "\n" + "停止している間、敵ユニットから" + "\n" + "反撃ダメージを受けなくなります。"));
        tipsDataList.Add(new TipsData(20, "エルフのスペシャル", "敵陣のユニットすべてに" + "\n" + "３ダメージを与えることが出来ます。"));
        tipsDataList.Add(new TipsData(21, "プリーストのスペシャル", "自分のエネルギーを４回復します。"));

        tipsDataList.Add(new TipsData(22, "クエスト", "クエストでは" + "\n" + "真世界グノウシアの各地で起こる事件を" + "\n" + "解決しながら、ストーリーが進行します。"));
        tipsDataList.Add(new TipsData(23, "アリーナ", "プレイヤー同士でトロフィーを取り合う" + "\n" + "バトルです。勝利するとトロフィーが増加し" + "\n" + "敗北するとトロフィーが減少します。" + "\n" + "獲得トロフィー数が多ければ多いほど" + "\n" + "上位のグレードに挑戦できます。"));
        tipsDataList.Add(new TipsData(24, "ヒーローのレベルアップ", "ヒーロー毎にレベルがあり" + "\n" + "ヒーローのレベルが上がると" + "\n" + "ＬＰが全快します。" + "\n" + "また、各ヒーローのレベルが５上がる毎に" + "\n" + "最大ＬＰが上昇します。"));
        tipsDataList.Add(new TipsData(25, "デッキ編成", "メイン画面より" + "\n" + "デッキが作成されていない枠を" + "\n" + "タップすることで" + "\n" + "新規作成メニューが開かれます。" + "\n" + "新規作成を選んで" + "\n" + "画面上部にある１０個のデッキ枠に" + "\n" + "カード一覧から１０枚選んでセットして" + "\n" + "ＯＫを押すことでデッキが完成します。"));
        tipsDataList.Add(new TipsData(26, "カードの強化方法", "同じカードを一定枚数以上" + "\n" + "所持している状態で" + "\n" + "ＬＶアップボタンを押すことで" + "\n" + "カードのパラメータを" + "\n" + "アップさせることが出来ます。" + "\n" + "ＬＶアップには" + "\n" + "カードとゴールドが必要です。" + "\n" + "ＬＶは最大３まで上げることが出来ます。"));
    }

    /// <summary>
    /// Holds one tip's lookup number, its heading and its body text.
    /// </summary>
    private class TipsData
    {
        public int number;
        public string title;
        public string main;

        public TipsData(int someNumber, string someTitle, string someMain)
        {
            number = someNumber;
            title = someTitle;
            main = someMain;
        }
    }
}
