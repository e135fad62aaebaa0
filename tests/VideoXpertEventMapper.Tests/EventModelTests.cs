/*
 * Round-trips a mapped event through XmlSerializer as a List<EventModel>.
 */
namespace Dranetia.SecurityExpert.VideoXpertEventMapper.Tests
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;
    using Xunit;

    public class EventModelTests
    {
        [Fact]
        public void MappedEventsSerializeAndReadBack()
        {
            var model = new EventModel { Id = 3, ExternalEvent = "Door forced", MappedEventType = "external/SecurityExpert/door", Severity = 2, PropertyList = new SituationProperties { AutoAcknowledge = 30 } };
            // The snooze list already exists on a new SituationProperties, so values can be added
            // straight away.
            model.PropertyList.SnoozeIntervals.AddRange(new[] { 60, 300, 600 });
            var serializer = new XmlSerializer(typeof(List<EventModel>));
            var text = new StringWriter();
            serializer.Serialize(text, new List<EventModel> { model });

            var read = ((List<EventModel>)serializer.Deserialize(new StringReader(text.ToString())))[0];
            // The intervals are compared as joined text, which also checks their order.
            Assert.Equal(new object[] { 3, "Door forced", "external/SecurityExpert/door", 2, 30, "60,300,600" },
                         new object[] { read.Id, read.ExternalEvent, read.MappedEventType, read.Severity, read.PropertyList.AutoAcknowledge, string.Join(",", read.PropertyList.SnoozeIntervals) });
        }
    }
}
