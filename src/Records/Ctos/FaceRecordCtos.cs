/*
 * Cache items; the test reads LastFaceRecordCto by device id and FaceRecordEmployeeCto by employee
 * id.
 */
using Zalvotia.Ics.Face.Records.Dtos;

namespace Zalvotia.Ics.Face.Records.Ctos;

public class FaceRecordEmployeeCto
{
    public Guid LastRecordId { get; set; }
}

public class LastFaceRecordCto
{
    public FaceRecordDto? Record { get; set; }
}

public class FaceRecordRepeatedCto
{
    public DateTime RecordTime { get; set; }
}
