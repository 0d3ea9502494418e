/*
 * Pairs an EventNotifyID with its EventNotifySetting, stores both as given, and prints them in
 * ToString.
 */
namespace evroBex.Device.Params
{
    public class EventNotify
    {

        public EventNotifyID Id { get; set; }

        public EventNotifySetting Setting { get; set; }


        public EventNotify(EventNotifyID id, EventNotifySetting setting)
        {
            Id = id;
            Setting = setting;
        }


        public override string ToString() => string.Format("EventNotify Id: {0}, Setting: {1}", Id, Setting);

    }
}
