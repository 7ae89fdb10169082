// using Extensions; を書くファイル (EntryLogic, ExitDoorLogic, GameConveyor ...) のための名前空間
namespace Extensions
{
	public static class Extensions
	{
	}
}
