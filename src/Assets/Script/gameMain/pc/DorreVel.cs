// GameMng が using している名前空間（中の型は使われていない）
namespace DorreVel
{
}
