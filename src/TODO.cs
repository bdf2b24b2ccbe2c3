namespace NoDupe
{
}
