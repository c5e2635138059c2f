/*
 * A workflow component that loads routing rules. It builds a select over the
 * ServiceDeskRoutingRules table using GetRoutingRulesResult.Fields and runs it through a
 * RelationalMapperExchange resolved from the configured connection setting. Each returned row
 * becomes a GetRoutingRulesResult. When rows come back, Run stores them as an array in the
 * configured output variable and exits on the Found path; an empty table exits on Not Found.
 * GetAddedData declares that output variable only for Found, and ReadFromStream and WriteToStream
 * persist the two settings under matching keys.
 */
using System;
using System.Collections.Generic;
using LogicBase.Core;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data;
using LogicBase.Core.Data.TypeEditors;
using System.ComponentModel;
using LogicBase.Core.Messaging;
using LogicBase.Core.PropertySheets;
using System.Drawing.Design;
using LogicBase.Framework;
using LogicBase.Core.Exceptions;
using LogicBase.Core.Licensing.New.Attributes;
using SD.Components.DB;
using System.Data;
using LogicBase.Core.Messaging.Implementations;

namespace SD.Components.ExchangeComponents
{
    [ComponentCategory("ServiceDesk.Data.Routing Rules")]
    [ServiceContext("ServiceDesk")]
    [PropertyPageJoin("Inputs", new string[] {"Definition","Message ID"})]
    public class GetRoutingRules : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        
        // Resolved at run time through GetValue against the workflow data. The resulting string
        // must name an exchange that MessageExchangeFactory returns as a RelationalMapperExchange,
        // otherwise the cast in Run throws InvalidCastException.
        private VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(String), "lme://server[:port]/queueName");
        // Defaults to "RoutingRulesFound". Run writes the result array under whatever name this
        // holds when it executes.
        private String routingRulesListVariableName = "RoutingRulesFound";

        // These path names are the strings Run returns and the path GetAddedData checks, so
        // renaming one constant changes all three places together.
        private const string OBJECT_EXISTS_PATH = "Found";
        private const string OBJECT_DOES_NOT_EXISTS_PATH = "Not Found";

        /// <summary>
        /// Specify the exchange to send the message to
        /// </summary>
        [PropertyIndex(0), ComponentUsage("The message exchange to send this message to.")]
        [VariableType(typeof(String))]
        [Category("Inputs")]
        public VariableOrValueDataType ExchangeConnectionString
        {
            get
            {
                return _exchangeConnectionString;
            }
            set
            {
                _exchangeConnectionString = value;
                IsValid(true);
            }
        }

        [Category("Outputs")]
        [VariableType(typeof(GetRoutingRulesResult), true, true)]
        [Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
        public String RoutingRulesListVariableName
        {
            get { return routingRulesListVariableName; }
            set { routingRulesListVariableName = value; }
        }

        /// <summary>
        /// Gets direct connection paths from the component.
        /// </summary>
        /// <returns></returns>
        public override string[] GetConnectionPaths()
        {
            return new string[] { OBJECT_EXISTS_PATH, OBJECT_DOES_NOT_EXISTS_PATH };
        }


        #region Save & Load

        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            // The keys here and in WriteToStream must stay identical, and base state is read
            // before the component's own values, in the same order they are written.
            this._exchangeConnectionString = stream.GetValue<VariableOrValueDataType>("exchangeConnectionString");
            this.routingRulesListVariableName = stream.GetValue<String>("routingRulesListVariableName");
        }

     
        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("exchangeConnectionString", _exchangeConnectionString);
            stream.AddValue("routingRulesListVariableName", routingRulesListVariableName);
        }

        #endregion

       
        /// <summary>
        /// Return added data for a given connection path.
        /// This is a specialized kind of component that will only create data in one path and not the other.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public DataDefinition[] GetAddedData(string path)
        {
            // Only the Found path adds data, and only when an output name is set. For Not Found,
            // or a null or empty name, the component declares nothing.
            if (path == OBJECT_EXISTS_PATH && !String.IsNullOrEmpty(routingRulesListVariableName))
                return new DataDefinition[] { new DataDefinition(this.routingRulesListVariableName ,typeof(GetRoutingRulesResult), true) };

           
            return new DataDefinition[0];
        }

       
        public override string Run(LogicBase.Core.Data.IData data)
        {
            List<GetRoutingRulesResult> routingRulesFound = new List<GetRoutingRulesResult>();
                       
            AndWhereSet queryCond = new AndWhereSet(new WhereCondition[] { new FieldWhereCondition("CategoryName", MessageQueryAttributeQueryType.NotEquals, "%") });
                             
                                   
            // The select list is a copy of GetRoutingRulesResult.Fields, so the result table
            // carries every column the DataRow constructor looks up by name.
            List<String> returnFields = new List<String>(GetRoutingRulesResult.Fields);
            SimpleSelectStatement statement = new SimpleSelectStatement("ServiceDeskRoutingRules", new AbstractWhereSet[] { queryCond }, returnFields);
            
            
          
            try
            {
                // The exchange is looked up again on every run from the current value of the
                // connection setting, so a variable-based setting can point to a different
                // exchange each time.
                RelationalMapperExchange exchange = ((RelationalMapperExchange)MessageExchangeFactory.GetExchange((string)_exchangeConnectionString.GetValue(data)));

               
                SimpleSelectStatementQuery SimpleStatement = new SimpleSelectStatementQuery();
                SimpleStatement.Statement = statement;
               
                Message[] messages = exchange.Get(SimpleStatement);
                // Only the first returned message and the first table of its DataSet are read. The
                // payload must be a DataSet, or this cast throws.
                System.Data.DataSet dataSet = (System.Data.DataSet)messages[0].PayLoad;
              
                // With zero rows the output variable is left unset and Run returns Not Found. This
                // matches GetAddedData, which declares the variable only for Found.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    for(int i=0; i< dataSet.Tables[0].Rows.Count; i++)
                    {
                        routingRulesFound.Add( new GetRoutingRulesResult( dataSet.Tables[0].Rows[i]));
                        
                    }
                    // Stored as a GetRoutingRulesResult array under the configured name. For
                    // example, three matching rows with the default setting put an array of length
                    // 3 into RoutingRulesFound.
                    data[this.RoutingRulesListVariableName] = routingRulesFound.ToArray();
                                      
                   return OBJECT_EXISTS_PATH;
                   
                }
                return OBJECT_DOES_NOT_EXISTS_PATH; 
            }
            catch (Exception ex)
            {
                throw ex;
            }
           
        }

    }
}
