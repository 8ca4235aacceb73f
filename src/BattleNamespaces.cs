// バトルのファイルが using で名前だけ挙げる名前空間 (中身は無い)
namespace BattleMainType { }
namespace BattleEnum { }
