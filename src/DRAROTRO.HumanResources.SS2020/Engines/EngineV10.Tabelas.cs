/*
 * Copies absence and discount definitions from one company to others and gives lookup lists, raw
 * query access and the creation of an employee's absence. All of this goes through the per-company
 * engine returned by MotorLE. Each replication reads the source records once and then writes them
 * into each target inside that target's own transaction. Errors from each target are collected and
 * thrown together at the end. CreateAbsenceForEmployee creates the absence record inside one
 * transaction and, for sickness and maternity-protection types, also writes the matching absence
 * entries into the absence register.
 */
using DRAROTRO.HumanResources.SS2020.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Drarotro.Platform.Database.Access;
using static UtilsAPL.Functions;
using static DRAROTRO.HumanResources.SS2020.Entities.EnumerationData;
using RhpBE100;
using System.ComponentModel;

namespace DRAROTRO.HumanResources.SS2020.Engines
{
    public partial class EngineV10 : EngineBase
    {
        #region Ausência

        /// <summary>
        /// Only absence codes that a target does not have yet are copied, and existing ones are
        /// left untouched. A failing target is rolled back and the loop moves on, so targets that
        /// already committed stay committed even when an AggregateException is thrown at the end.
        /// </summary>
        public override void ReplicaAusencia(Company source, IEnumerable<Company> targets, string ausencia)
        {
            var motorSource = MotorLE(source.Codigo);

            // The source record is loaded once and reused for every target, and its CamposUtil is
            // cleared so those values are not carried into the targets.
            var absenceSource = motorSource.RecursosHumanos.AusenciasProlongadas.Edita(ausencia);
            if (absenceSource == null)
                throw new ArgumentOutOfRangeException("Ausência");
            absenceSource.CamposUtil.RemoveTodos();

            // The child lists are read from the source before the loop, so every target receives
            // the same snapshot of faults, remunerations and complements.
            var absenceFaultsSource = motorSource.RecursosHumanos.AusenciasProFaltas.ListaFaltasAusencia(ausencia);
            var absenceRemunerationsSource = motorSource.RecursosHumanos.AusenciasProRem.ListaRemuneracoesAusenciaPro(ausencia);
            var absenceComplementsSource = motorSource.RecursosHumanos.AusenciaComplementos.ListaComplementosAusencia(ausencia);

            var exceptions = new List<Exception>();

            foreach (var target in targets)
            {
                var motorTarget = MotorLE(target.Codigo);

                // Each target gets its own transaction, so a failure part-way through the child
                // records leaves no half-copied absence in that company.
                motorTarget.IniciaTransaccao();

                try
                {
                    if (!motorTarget.RecursosHumanos.AusenciasProlongadas.Existe(ausencia))
                    {
                        // Before each write to a target, the record is set to not be in edit mode.
                        // The same object is written again for the next target.
                        absenceSource.EmModoEdicao = false;
                        motorTarget.RecursosHumanos.AusenciasProlongadas.Actualiza(absenceSource);

                        foreach (RhpBEAusenciaProFalta absenceFaultSource in absenceFaultsSource)
                        {
                            absenceFaultSource.EmModoEdicao = false;
                            absenceFaultSource.CamposUtil.RemoveTodos();
                            motorTarget.RecursosHumanos.AusenciasProFaltas.Actualiza(absenceFaultSource);
                        }
                        foreach (RhpBEAusenciaProRem absenceRemunerationSource in absenceRemunerationsSource)
                        {
                            absenceRemunerationSource.EmModoEdicao = false;
                            absenceRemunerationSource.CamposUtil.RemoveTodos();
                            motorTarget.RecursosHumanos.AusenciasProRem.Actualiza(absenceRemunerationSource);
                        }
                        foreach (RhpBEAusenciaComplemento absenceComplementSource in absenceComplementsSource)
                        {
                            absenceComplementSource.EmModoEdicao = false;
                            absenceComplementSource.CamposUtil.RemoveTodos();
                            motorTarget.RecursosHumanos.AusenciaComplementos.Actualiza(absenceComplementSource);
                        }
                    }

                    motorTarget.TerminaTransaccao();
                }
                catch (Exception ex)
                {
                    motorTarget.DesfazTransaccao();
                    exceptions.Add(new Exception($"Erro ao replicar a ausência para a empresa {target.Codigo} : {ex.Message}"));
                }
            }

            if (exceptions.Count > 0)
                throw new AggregateException(exceptions);
        }

        #endregion

        #region Desconto

        /// <summary>
        /// Follows the same pattern as ReplicaAusencia: existing codes are skipped, each target is
        /// rolled back on its own, and all failures are thrown together after the last target.
        /// </summary>
        public override void ReplicaDesconto(Company source, IEnumerable<Company> targets, string desconto)
        {
            var motorSource = MotorLE(source.Codigo);

            var descSource = motorSource.RecursosHumanos.Descontos.Edita(desconto);
            if (descSource == null)
                throw new ArgumentOutOfRangeException("Desconto");
            descSource.CamposUtil.RemoveTodos();

            var descFaltasSource = motorSource.RecursosHumanos.DescFaltasConsideradas.ListaFaltasConsideradas(desconto);
            var descontosSource = motorSource.RecursosHumanos.DescontosConsiderados.ListaDescontosConsiderados(desconto);

            var exceptions = new List<Exception>();

            foreach (var target in targets)
            {
                var motorTarget = MotorLE(target.Codigo);

                motorTarget.IniciaTransaccao();

                try
                {
                    if (!motorTarget.RecursosHumanos.Descontos.Existe(desconto))
                    {
                        descSource.EmModoEdicao = false;
                        motorTarget.RecursosHumanos.Descontos.Actualiza(descSource);

                        // The list is cast to List<RhpBEDescFaltaConsiderada>. Because this
                        // happens inside the try, a failed cast is recorded as that target's
                        // error.
                        foreach (RhpBEDescFaltaConsiderada descFaltaSource in (List<RhpBEDescFaltaConsiderada>)descFaltasSource)
                        {
                            descFaltaSource.EmModoEdicao = false;
                            descFaltaSource.CamposUtil.RemoveTodos();
                            motorTarget.RecursosHumanos.DescFaltasConsideradas.Actualiza(descFaltaSource);

                        }
                        foreach (RhpBEDescontoConsiderado descontoSource in descontosSource)
                        {
                            descontoSource.EmModoEdicao = false;
                            descontoSource.CamposUtil.RemoveTodos();
                            motorTarget.RecursosHumanos.DescontosConsiderados.Actualiza(descontoSource);
                        }
                    }

                    motorTarget.TerminaTransaccao();
                }
                catch (Exception ex)
                {
                    motorTarget.DesfazTransaccao();
                    exceptions.Add(new Exception($"Erro ao replicar o desconto para a empresa {target.Codigo} : {ex.Message}"));
                }
            }

            if (exceptions.Count > 0)
                throw new AggregateException(exceptions);
        }

        #endregion

        #region Lists

        /// <summary>
        /// Returns only the remunerations that at least one absence type uses as its payment
        /// remuneration. DISTINCT removes repeats when several types share one.
        /// </summary>
        public override List<ParCodigoDescricao> GetRemuneracoes(string company)
        {
            var result = new List<ParCodigoDescricao>();

            var query = @"SELECT DISTINCT R.Remuneracao, R.Descricao FROM Remuneracoes R INNER JOIN TiposAusencia A ON R.Remuneracao = A.RemPagamento";

            var motor = MotorLE(company);

            var registos = motor.Consulta(query);

            // The cursor must be moved with Seguinte on every pass, or the loop never reaches
            // NoFim.
            while (!registos.NoFim())
            {
                result.Add(new ParCodigoDescricao
                {
                    Codigo = registos.Valor(0),
                    Descricao = registos.Valor(1)
                });
                registos.Seguinte();
            }

            return result;
        }

        /// <summary>
        /// Returns only the absence codes that are linked to some absence type through
        /// TiposAusenciaFaltas, each one once.
        /// </summary>
        public override List<ParCodigoDescricao> GetFaltas(string company)
        {
            var result = new List<ParCodigoDescricao>();

            var query = @"SELECT DISTINCT F.Falta, F.Descricao FROM Faltas F INNER JOIN TiposAusenciaFaltas A ON A.Falta = F.Falta";

            var motor = MotorLE(company);

            var registos = motor.Consulta(query);

            while (!registos.NoFim())
            {
                result.Add(new ParCodigoDescricao
                {
                    Codigo = registos.Valor(0),
                    Descricao = registos.Valor(1)
                });
                registos.Seguinte();
            }

            return result;
        }

        /// <summary>
        /// Single-company form, with no progress reporting and no cancellation.
        /// </summary>
        public override List<ParCodigoDescricao> GetAusencias(string company)
        {
            return GetAusencias(new List<Company> { new Company { Codigo = company } }, null, null);
        }

        /// <summary>
        /// Merges the absence types of several companies into one list keyed by upper-cased code,
        /// and records which companies have each code. For example, "doe" in company A and "DOE" in
        /// company B give one entry DOE with AssociatedCompanies [A, B]. The description is taken
        /// from the first company that has the code.
        /// </summary>
        public override List<ParCodigoDescricao> GetAusencias(List<Company> companies, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs)
        {
            var result = new List<ParCodigoDescricao>();

            // The {0}.. prefix names the database of the company being read, so one connection can
            // query every company's table.
            var query = @"SELECT T.Ausencia, T.Descricao FROM {0}..TiposAusencia T";

            // Expects at least one company. The first one's engine runs the queries for all of
            // them.
            var defaultCompany = companies.FirstOrDefault().Codigo;

            var mainMotor = MotorLE(defaultCompany);

            int i = 0;

            foreach (var company in companies)
            {
                var stdBeList = mainMotor.Consulta(string.Format(query, company.DBName));

                while (!stdBeList.NoFim())
                {
                    // A null code becomes an empty string before upper-casing, so such rows merge
                    // into a single "" entry.
                    var codigo = (stdBeList.DaValor<string>(0) ?? "").ToUpper();

                    // This is a linear search over the results so far, done for every row.
                    var absence = result.FirstOrDefault(l => l.Codigo == codigo);
                    
                    if (absence == null)
                    {
                        absence = new ParCodigoDescricao
                        {
                            Codigo = codigo,
                            Descricao = stdBeList.DaValor<string>(1),
                            AssociatedCompanies = new List<Company>
                            {
                                company
                            }
                        };

                        result.Add(absence);
                    } else
                    {
                        absence.AssociatedCompanies.Add(company);
                    }
                    stdBeList.Seguinte();
                }

                // Progress and cancellation only happen when a progress handler is given. When it
                // is, cancelArgs must also be set. The percentage is i*100/Count, so 3 companies
                // report 33, 66 and 100.
                if (progress != null)
                {
                    i++;

                    progress(this, new ProgressChangedEventArgs((int)(i * 100d / companies.Count), company));

                    // Cancelling stops before the remaining companies and returns the partial
                    // merge built so far.
                    if (cancelArgs.Cancel)
                        break;
                }
            }

            return result;
        }

        #endregion

        #region Database

        /// <summary>
        /// Runs the query text exactly as given on the company's application connection and returns
        /// every row. SqlDataAdapter.Fill opens and closes the connection itself if it is closed.
        /// </summary>
        public override DataTable GetData(string company, string query)
        {
            var conn = (SqlConnection)MotorLE(company).DSO.BDAPL;
            var adapter = new SqlDataAdapter(
                query, conn);

            var table = new DataTable();
            adapter.Fill(table);
            return table;
        }

        /// <summary>
        /// Creates a new absence for one employee. It refuses to update an existing one, and it
        /// commits only after validation and all related writes have succeeded.
        /// </summary>
        public override void CreateAbsenceForEmployee(CreateAbsencesParameters parameters)
        {
            var motor = MotorLE(parameters.Employee.Empresa);

            string tipoAusencia = parameters.TipoAusencia;
            string funcionario = parameters.Employee.Funcionario;
            DateTime dataInicio = parameters.StartDate;
            DateTime dataFim = parameters.EndDate;
            int estado = parameters.Estado;
            DateTime dataEstado = parameters.DataEstado;
            bool podeCriarComProcessamentosPeriodo = parameters.PermiteCriarComProcessamentosPeriodo;

            bool emTransacao = false;

            try
            {
                // The absence type and the employee's establishment are read before the
                // transaction starts. The establishment decides which working-day calendar the day
                // count uses.
                RhpBEAusenciaProlongada AprolBE = motor.RecursosHumanos.AusenciasProlongadas.Edita(tipoAusencia);

                String estabelecimento = Convert.ToString(motor.RecursosHumanos.Funcionarios.DaValorAtributo(funcionario, "Estabelecimento"));

                motor.IniciaTransaccao();

                // The flag records that a transaction is open, so the catch rolls back only then.
                // An exception thrown before IniciaTransaccao is simply passed on.
                emTransacao = true;

                // An absence that already exists with the same employee, type and start date stops
                // the run, because the tool only creates absences.
                RhpBEAusenciaProFunc afuncBE = motor.RecursosHumanos.AusenciasProFunc.Edita(funcionario, tipoAusencia, dataInicio);

                if (afuncBE != null)
                {
                    throw new Exception("Este utilitário não permite a atualização de ausências.");
                }

                afuncBE = new RhpBEAusenciaProFunc();
                afuncBE.EmModoEdicao = false;
                afuncBE.Funcionario = funcionario;

                afuncBE.Ausencia = AprolBE.Ausencia;
                afuncBE.DataInicial = dataInicio;
                afuncBE.DataIniReal = dataInicio;
                afuncBE.DataFinal = dataFim;
                afuncBE.ExcluiEstat = false;
                afuncBE.ExcluiProc = false;
                afuncBE.Recaida = false;
                afuncBE.EstadoAusencia = (TipoEstadoAusencia)estado;
                // For lay-off, the fraction is scaled to a percentage: PercentagemLayOff 0.5 gives
                // 50. Without lay-off the daily percentage is 100.
                afuncBE.PercentagemDiaria = Convert.ToDouble(parameters.Layoff ? parameters.PercentagemLayOff * 100 : 100);
                afuncBE.SubAlimProporcional = parameters.LayoffAlimentacaoProporcional;
                afuncBE.SubTurnoProporcional = parameters.LayoffTurnoProporcional;

                // The state date goes to DataConfirmacao for EmAceitacao and to DataTermino for
                // Terminada. For any other state it is not stored.
                switch (afuncBE.EstadoAusencia)
                {
                    case TipoEstadoAusencia.EmAceitacao:
                        afuncBE.DataConfirmacao = dataEstado;
                        break;
                    case TipoEstadoAusencia.Terminada:
                        afuncBE.DataTermino = dataEstado;
                        break;
                    default:
                        break;
                }

                // Only sickness and maternity-protection absences keep the start date as reference
                // date. Every other type gets the default DateTime.
                if (AprolBE.TipoAusencia.InList(
                    RhpBETipos.EnuTipoAusenciaProlongada.Doenca,
                    RhpBETipos.EnuTipoAusenciaProlongada.ProtecaoMaternidade))
                {
                    afuncBE.DataReferencia = dataInicio;
                }
                else
                {
                    afuncBE.DataReferencia = default;
                }

                // The day count always uses working days between the start and end dates in the
                // establishment's calendar, while the type's own TipoDiasAusencia is stored next
                // to it.
                afuncBE.NumDiasAusencia = motor.RecursosHumanos.AusenciasProFunc.CalculaNumeroDiasAusencia(
                    estabelecimento, dataInicio, dataFim, RhpBETipos.EnuTipoDiasFaltasAusencia.Uteis);
                afuncBE.TipoDiasAusencia = AprolBE.TipoDiasAusencia;

                // When the type record gives a blank absence code, nothing is validated or saved,
                // but the transaction still commits.
                if (!string.IsNullOrWhiteSpace(afuncBE.Ausencia))
                {
                    if (AprolBE.TipoAusencia.InList(
                        RhpBETipos.EnuTipoAusenciaProlongada.Doenca,
                        RhpBETipos.EnuTipoAusenciaProlongada.ProtecaoMaternidade))
                    {
                        // When the type has no fault code of its own, the first linked fault fills
                        // it. Every linked fault is checked, and any fault that the employee's
                        // collective agreement counts as unjustified rejects the absence.
                        var faltasAusencia = motor.RecursosHumanos.AusenciasProFaltas.ListaFaltasAusencia(tipoAusencia);
                        foreach (RhpBEAusenciaProFalta faltaAusencia in faltasAusencia)
                        {
                            if (string.IsNullOrWhiteSpace(AprolBE.Falta))
                                AprolBE.Falta = faltaAusencia.Falta;

                            if (motor.RecursosHumanos.Instrumentos.ExisteFaltasInjustificadas(funcionario, faltaAusencia.Falta))
                            {
                                throw new Exception("A ausência não é válida porque tem associada uma falta que é utilizada como uma das faltas Injustificadas");
                            }
                        }
                    }

                    // Validation runs after all fields are set and before the record is written,
                    // so a rejected absence writes nothing.
                    ValidaGravacao(motor, afuncBE, podeCriarComProcessamentosPeriodo, AprolBE.TipoAusencia, parameters); 

                    motor.RecursosHumanos.AusenciasProFunc.Actualiza(afuncBE);

                    if (AprolBE.TipoAusencia.InList(
                        RhpBETipos.EnuTipoAusenciaProlongada.Doenca,
                        RhpBETipos.EnuTipoAusenciaProlongada.ProtecaoMaternidade))
                    {
                        // The fault entries are linked to the new absence by its Id, which must
                        // parse as a Guid after Actualiza. The entries use the absence's fault
                        // code, dates, daily percentage and lay-off proportional flags.
                        motor.RecursosHumanos.CadastroFaltas.InsereFaltasAusenciaProlongadaEx(
                            afuncBE.Funcionario,
                            AprolBE.Falta,
                            afuncBE.DataInicial,
                            afuncBE.DataFinal,
                            false,
                            false,
                            RhpBETipos.EnuTipoDiasFaltasAusencia.Uteis,
                            (Guid?)Guid.Parse(afuncBE.Id),
                            afuncBE.PercentagemDiaria,
                            parameters.LayoffAlimentacaoProporcional,
                            parameters.LayoffTurnoProporcional);

                        // This only applies to absences that start after 1 Feb 2021, no later than
                        // 28 Feb 2021, and end on or after 28 Feb 2021. For example, 10 Feb to 5
                        // Mar qualifies, but 1 Feb to 5 Mar does not.
                        if (parameters.FixFev28)
                        {
                            if (
                                    afuncBE.DataInicial.Date > new DateTime(2021, 2, 01) &&
                                    afuncBE.DataInicial.Date <= new DateTime(2021, 2, 28) &&
                                    afuncBE.DataFinal.Date >= new DateTime(2021, 2, 28)
                                )
                            {
                                // Looks up the employee's most recent schedule starting on or
                                // before 28 Feb 2021. Unless that schedule's duration regime is 2,
                                // Tempo is tripled on that day's entries for this fault. Single
                                // quotes are doubled because the values are put straight into the
                                // SQL text.
                                string query = string.Format(@"IF (CASE WHEN(SELECT TOP 1 RD.RegimeDuracao FROM FuncHorarios FH INNER JOIN HorariosTrabalho H ON FH.Horario = H.Horario INNER JOIN RegimesDuracaoTrab RD ON H.RegimeDTrab = RD.RegimeDTrab WHERE FH.Funcionario = '{0}' AND FH.DataInicio <= CONVERT(DATETIME, '20210228', 112) ORDER BY FH.DataInicio DESC) = 2 THEN 1 ELSE 0 END = 0)  " +
                                    "UPDATE CadastroFaltas SET Tempo = Tempo * 3 WHERE Funcionario = '{0}' AND YEAR(DATA) = 2021 AND MONTH(DATA) = 2 AND DAY(DATA) = 28 AND Falta = '{1}'", afuncBE.Funcionario?.Replace("'", "''"), AprolBE.Falta?.Replace("'", "''"));
                                Motor.DSO.ExecuteSQL(query);
                            }
                        }
                    }
                }

                // The flag is cleared before committing, so a failing commit is not followed by a
                // rollback call.
                emTransacao = false;
                motor.TerminaTransaccao();
            }
            catch
            {
                // Rolls back only a transaction this method opened, then rethrows the original
                // exception unchanged.
                if (emTransacao)
                    motor.DesfazTransaccao();

                throw;
            }
        }
        #endregion
    }
}
