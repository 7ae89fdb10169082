// 拡張メソッドの名前空間 (using Extensions; を置くファイルのため)
namespace Extensions
{
}
