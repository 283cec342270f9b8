/*
 * Service states Wystartowana, Zatrzymana and Spauzowana; member order sets their values.
 */
namespace Wspolny
{
    public enum StatusUslugi
    {
        Wystartowana, //0
        Zatrzymana, //1
        Spauzowana, //2
    }
}
