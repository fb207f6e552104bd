/*
 * Defines the handler signature: a method that takes one Call and returns nothing.
 */
using CylaRio.Domain;

namespace CylaRio.GUI
{
    public delegate void CallSubscribers(Call call);
}
