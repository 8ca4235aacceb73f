/* 通信コード */
public enum ConnectionCode
{
	/// <summary>
	/// Only None has an explicit value. Every later code takes the next integer in declaration
	/// order, so inserting, removing or reordering a member changes the number of every code after
	/// it.
	/// </summary>
	None = 0,
	/// <summary>
	/// The digits in a name are not its value: acd1110 is 1 and acd1120 is 2.
	/// </summary>
	acd1110, //(generic-account-create) 新しいアカウントを作成する
	acd1120, //既存アカウント登録
	chl1110, //(generic-challenge) チャレンジミッションの一覧情報を返す
	chl1210, //チャレンジミッションの1画面分のリザルトを返す
	chl1220, //クリアを報酬と共に報告し、リザルトを受けとる
	udt120, //データ更新通信
	usr110, //メールアドレスのチェック
	usr210, //登録
	usr1110, //ログイン
	usr1210, //新規登録（認証付き）
	usr1220, //ログイン（認証付き）
	usr1230, //引き継ぎ（認証付き）
	usr1240, //引き継ぎ
	usr1250, //名前編集
	wsc1210, //売り（読み込み）
	wsc1220, //売り（売り）
	wsc2110, //買い（読み込み）
	wsc2120, //買い（買い）
	mch1110, //(free-match) 一覧
	mch1210, //作る
	mch1211, //編集する
	mch1220, //消す
	mch1240, //参加する（リスト参照）
	mch1250, //参加する（参加）
	mch1260, //参加する（対戦終了）
	mch3130, //一覧
	mbt1210, //(match-battle) 入室
	mbt1220, //行動
	mbt1230, //あきらめ
	mbt1240, //長考
	mbt1250, //タイムアウト
	mbt1260, //先攻後攻
	mbt1270, //最終確認
	mem1210, //(magazine-entry) 全員集まるまで待つ
	/// <summary>
	/// The mqb codes are split around the mqm block, so mqb1230 gets a smaller value than mqb1210
	/// despite its digits.
	/// </summary>
	mqb1230, //詩（あきらめ）
	mqb1240, //詩（戦闘終了）
	mqb1250, //詩（ダメージ判定）
	mqm1120, //(magazine-maintenance) ［メンテ]臨時メッセージの有無
	mqm1210, //マガジン投稿
	mqm1220, //マガジン終了
	mqm1221, //参加希望
	mqm1230, //切断
	mqm1240, //回答
	mqm1250, //全員回答
	mqm1260, //戻る
	mqm1270, //暇つぶし
	mqb1210, //詩（入室）
	mqb1220, //詩（トルネード）
	mqb1260, //詩（制限時間）
	msn1210, //(mail-send) 送信
	qst1110, //(quest-status) 起動時チェック
	qst1210, //(quest-content) 読み込み
	qst1220, //スタート
	dec1210, //(deck-control) 読み込み
	dec1220, //メイン更新
	dec1230, //メイン更新（名前変更時）
	dec1240, //兵士更新
	dec1250, //プリセUpdate
	dec1260, //プリセRename
	rcp1110, //(recipe) 情報取得
	rcp1210, //開始
	crd1210, //(card-control) 所有カード情報を要求
	crd1220, //売却
	crd1230, //一括錬成（取得）
	crd1240, //一括錬成（錬成）
	crd1250, //錬金（錬金）
	hom1210, //(home-control) ホーム情報読み出し
	fdr1110, //(friend-conroller) フレンド一覧読み込み
	fdr1120, //受入・拒否
	fdr1210, //フレンド追加
	fdr1220, //削除
	fdr1230, //ブロック
	sch1110, //(shop-control) ショップ内容取得
	itm1210, //(item-consume) アイテム使用
	itm1220, //エナジー獲得
	bok1110, //(bookmark-control) しおり取得
	gac1110, //(gacha-control) 情報読み込み
	gac1210, //通常ガチャを引く
	gft1110, //(gift-control) ギフト受け取りチェック
	gft1120, //受け取り
	gft1210, //引き継ぎボーナス受け取り
	cft1110, //(cheat-control) チート試行検知
	cft1210, //チート試行警告
	pnt1110, //(point-control) ポイント情報の読み込み
	pnt1111, //ポイント情報の読み込み
	pnt1120, //ポイント更新（ボーナスポイント）
	pnt1210, //(point-update) 初期化（ディリィボーナス）
	pnt1211, //(point-update) 非クワドキー
	pnt1220, //(point-update) 当日
	pnt1230, //(point-update) 二度目以降
	lgn1110, //(login-bonus) ログイン情報読み込み
	shp1110, //(shop-control) 自動報酬付与
	shp1210, //商品購入
	prm1210, //(present-control) プレゼント一覧
	prm1220, //プレゼント受け取り
	prm1230, //プレゼント受け取り（アイテム）
	prm1240, //プレゼント受け取り（カード）
	prm1250, //プレゼント受け取り（レシピ）
	prm1260, //プレゼントを500件まで受け取り
    prm1262, //プレゼントをプレゼント箱から受け取り
	prm1264, //プレゼントを受け取り
	prm1270, //プレゼント受け取り（全て一括）
	prm1280, //プレゼント受け取り更新
	lby1210, //(battle-player-lobby) ロビー
	lby1220, //退室
	lby1230, //退室（相手が予約済み）
	rep1110, //(replay-control) リプレイ再生受付
	rep1130, //リプレイ確認
	prf1110, //(profile-control) プロフ情報
	chr110, //(chart-control) スコアランキング
	rut110, //(result-control) スコア登録

	/// <summary>
	/// The blank line above is only layout; gvg110 takes the value right after rut110.
	/// </summary>
	gvg110, //(generic-volgins) ボルギンス情報を返す
	gvg120, //ボルギンスリザルトを返す
	gvg130, //ボルギンスとアイテム交換
	gvg140, //ボルギンスとプロフィールアイテム交換
	gvg210, //(generic-believe) 信念（クエスト）情報を返す
	gvg220, //信念リザルトを返す
	gvg230, //信念報酬申請
	gvg240, //信念分割報酬申請
	qst110, //クエスト状態の確認結果を返す
	qst120, //クエスト１フィールドの詳細を返す
	qst210, //クエストの戦闘情報
	qst220, //クエストの戦闘終了情報
	qst230, //再出撃
	shp210, //ショップのリスト情報を返す
	gld110, //ゴールド味方マスタ
	gld115, //ゴールド味方マスタ2
	gld120, //プレデターサブジェクト項目マスタ
	gld125, //プレデターレアリティ価格マスタ
	gld130, //プレデターキャラ個人設定マスタ
	gld140, //ターゲットとなるドロップ項目マスタ
	gld150, //露天商リキット操作情報
	gld160, //商品販売マスタ
	gld170, //ブレッピー用成長項目情報
	gld180, //ブレッピー個人設定データ
	gld190, //仲間全体の設定データ
	gld210, //カード暴露
	gld220, //カード孵化
	gld230, //リミット説明ボタン
	gld240, //バインド解放 ボタン押下
	gld250, //バインド解放 項目詳細
	gld260, //クエストごとに借金項目情報・緊急事態項目情報を報告
	gld270, //クエストごとに借金項目情報・緊急事態項目情報を報告（ゴールドクエストやスクラッチでゴールド減算・ゴールド（有料）・ゴールド（無料）・ゴールド（スクラッチ）にも対応）
	gld410, //寿命テーブル受信
	wpn110, //武器強化カード一覧
	wpn210, //武器の強化
	wpn220, //敵のドロップ率アップ
	wpn230, //報酬のゴールド＆ポイントアップ
	wpn240, //報酬の精霊の欠片アップ
	wpn410, //武器強化受信
	pnt110, //ゴールド（有料）
	pnt111, //ゴールド（無料）
	pnt230, //ゴールド（スクラッチ）
	pnt240, //ゴールド（戦闘報酬）
	gft210, //エナジー受け取り（戦利品）
	gft220, //エナジー受け取り（アドボ初見補正控除などの未受取り回収）
	gft410, //Dropエナジー受信
	/// <summary>
	/// dbg210 to dbg213 share one description but are four distinct values.
	/// </summary>
	dbg110, //デバッグ用
	dbg210, //デバッグ用２
	dbg211, //デバッグ用２
	dbg212, //デバッグ用２
	dbg213, //デバッグ用２
	gen110, // おまけ画面登場
	gac110, //AD 動画形式で必要スペルを
	gac210, //ガチャ（5）プラチナ
	gac220, //PF シャチャ判断処理用  AD 動画形式で必要スペルを取得
	skl210, //スペル購入
	eqp210, //装備更新
	eqp220, //装備
	eqp230, //装備 一括
	sch110, //スクラッチ
	sch115, // スクラッチ(プラチナ)
	sch210, //スクラッチの報酬獲得
	avt210, //アバター変更
}
