namespace Lib.Base
{
}
